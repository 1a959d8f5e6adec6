public interface LocalizeEventInterface
{
    void OnLocalizeEvent();
}
