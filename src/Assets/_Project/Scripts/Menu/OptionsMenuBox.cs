/*
 * Settings tab base: Close closes the parent Settings, which is looked up once and cached, and
 * subclasses override Save and Load to move values to and from RGD_Settings.
 */
using UnityEngine;

public class OptionsMenuBox : MenuBox
{
    protected Settings settings;

    public override void Close()
    {
        if (settings == null)
        {
            settings = GetComponentInParent<Settings>();
        }

        settings.Close();
    }

    public virtual void Save(RGD_Settings settings) { }
    public virtual void Load(RGD_Settings settings) { }
}
