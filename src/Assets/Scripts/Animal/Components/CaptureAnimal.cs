/*
 * Tracks whether an animal can still be captured and whether it has been; setting IsCaptured to
 * true raises OnIsCaptured, and once captured IsCapturable reads false whatever its stored flag
 * holds.
 */
using UnityEngine;

public class CaptureAnimal : MonoBehaviour
{
    bool _isCapturable = true;
    bool _isCaptured;
    public System.Action OnIsCaptured;

    public bool IsCapturable
    {
        get
        {
            return _isCapturable && !IsCaptured;
        }

        set
        {
            _isCapturable = value;
        }
    }

    public bool IsCaptured
    {
        get
        {
            return _isCaptured;
        }

        set
        {
            _isCaptured = value;

            if(_isCaptured)
            {
                SendOnIsCaptured();
            }
        }
    }

    public void SendOnIsCaptured()
    {
        if (OnIsCaptured != null)
        {
            OnIsCaptured();
        }
    }
}
