public interface IRaycastable
{
	void OnIsRayed();

	void OnRayEnter();

	void OnRayExit();
}
