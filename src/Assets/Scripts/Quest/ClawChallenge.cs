using Steamworks;
using UnityEngine;

public class ClawChallenge : MonoBehaviour_ID_Network
{
    private const int ButtonLeft = 0;
    private const int ButtonRight = 1;
    private const int ButtonBack = 2;
    private const int ButtonForward = 3;
    private const int ButtonDrop = 4;

    [SerializeField] private Transform claw;
    [SerializeField] private Vector2 moveBounds = new Vector2(1f, 1f);
    [SerializeField] private float moveStep = 0.25f;
    [SerializeField] private float grabRadius = 0.3f;
    [SerializeField] private PickupItem[] prizes = new PickupItem[0];
    [SerializeField] private Transform prizeOutput;

    private bool[] prizesWon;
    private InteractableButton_Network_Forwarder buttonForwarder;

    private bool[] PrizesWon => prizesWon ??= new bool[prizes.Length];

    private void Awake()
    {
        buttonForwarder = new InteractableButton_Network_Forwarder(GetComponentsInChildren<InteractableButton_Networked>(true));

        foreach (PickupItem prize in prizes)
        {
            prize.canBePickedUp = false;
        }
    }

    private bool ButtonPress(int buttonIndex)
    {
        Vector3 clawPosition = claw.localPosition;

        switch (buttonIndex)
        {
            case ButtonLeft: clawPosition.x -= moveStep; break;
            case ButtonRight: clawPosition.x += moveStep; break;
            case ButtonBack: clawPosition.z -= moveStep; break;
            case ButtonForward: clawPosition.z += moveStep; break;
            case ButtonDrop: return DropClaw();
            default: return false;
        }

        SetClawPosition(clawPosition.x, clawPosition.z);
        return true;
    }

    private void SetClawPosition(float x, float z)
    {
        claw.localPosition = new Vector3(Mathf.Clamp(x, -moveBounds.x, moveBounds.x), claw.localPosition.y, Mathf.Clamp(z, -moveBounds.y, moveBounds.y));
    }

    private bool DropClaw()
    {
        for (int i = 0; i < prizes.Length; i++)
        {
            if (!PrizesWon[i] && prizes[i].transform.position.DistanceXZ(claw.position) <= grabRadius)
            {
                WinPrize(i);
                return true;
            }
        }

        return false;
    }

    private void WinPrize(int prizeIndex)
    {
        PrizesWon[prizeIndex] = true;
        prizes[prizeIndex].transform.position = prizeOutput.position;
        prizes[prizeIndex].canBePickedUp = true;
    }

    public RGD_LandmarkItem GetRGDSave()
    {
        return new RGD_LandmarkItem_ClawChallenge(GetComponent<LandmarkItem>(), claw.localPosition.x, claw.localPosition.z, PrizesWon);
    }

    public void RestoreRGDSave(RGD_LandmarkItem_ClawChallenge rgd)
    {
        SetClawPosition(rgd.clawLocalX, rgd.clawLocalZ);

        for (int i = 0; i < prizes.Length && i < rgd.prizesWon.Length; i++)
        {
            if (rgd.prizesWon[i] && !PrizesWon[i])
            {
                WinPrize(i);
            }
        }
    }

    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        switch (msg.Type)
        {
            case Messages.InteractableButtonPress:
                Message_InteractableButtonPress pressMsg = msg as Message_InteractableButtonPress;
                buttonForwarder.HandleMessage(pressMsg);

                if (pressMsg.success)
                {
                    pressMsg.success = ButtonPress(pressMsg.buttonIndex);
                }
                return true;
        }

        return base.Deserialize(msg, remoteID);
    }
}
