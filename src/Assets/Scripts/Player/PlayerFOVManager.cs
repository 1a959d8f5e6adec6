using UnityEngine;

public class PlayerFOVManager : MonoBehaviour
{
    private Network_Player playerNetwork;

    public void Initialize()
    {
        playerNetwork = GetComponent<Network_Player>();
        if (playerNetwork.IsLocalPlayer)
        {
            Settings.OnSettingsChanged += ApplyFieldOfView;
            ApplyFieldOfView();
        }
    }

    private void OnDestroy()
    {
        Settings.OnSettingsChanged -= ApplyFieldOfView;
    }

    private void ApplyFieldOfView()
    {
        Settings settings = ComponentManager<Settings>.Value;
        if (settings != null && playerNetwork.Camera != null)
        {
            playerNetwork.Camera.fieldOfView = settings.Current.graphics.FOVValue;
        }
    }
}
