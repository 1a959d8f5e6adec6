using UnityEngine;
using UnityEngine.UI;

public class GeneralSettingsBox : OptionsMenuBox
{
    [SerializeField][Header("Components")] private Toggle motionSicknessToggle;
    [SerializeField] private Toggle showNameTagToggle;

    public static bool MotionSickness { get; private set; }
    public static bool ShowNameTag { get; private set; } = true;

    public override void Save(RGD_Settings settings)
    {
        base.Save(settings);

        RGD_Settings_General general = settings.general;

        general.motionSickness = motionSicknessToggle.isOn;
        general.showNameTag = showNameTagToggle.isOn;

        Apply(general);
    }

    public override void Load(RGD_Settings settings)
    {
        base.Load(settings);

        RGD_Settings_General general = settings.general;

        motionSicknessToggle.isOn = general.motionSickness;
        showNameTagToggle.isOn = general.showNameTag;

        Apply(general);
    }

    private void Apply(RGD_Settings_General general)
    {
        MotionSickness = general.motionSickness;
        ShowNameTag = general.showNameTag;

        Dravelin_Network network = ComponentManager<Dravelin_Network>.Value;
        if (network != null)
        {
            foreach (Network_Player player in network.remoteUsers.Values)
            {
                player.SetNameTagVisibility(ShowNameTag);
            }
        }
    }
}
