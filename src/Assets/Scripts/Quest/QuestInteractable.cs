using UnityEngine;

[RequireComponent(typeof(RaycastInteractable))]
public class QuestInteractable : QuestEventBase, IRaycastable
{
    [SerializeField] private string interactTerm = "Game/Interact";
    [SerializeField] private string missingRequirementTerm = "Game/MissingItems";

    private CanvasHelper canvas;

    protected override void Start()
    {
        base.Start();
        canvas = ComponentManager<CanvasHelper>.Value;
    }

    protected virtual bool CanInteract(Network_Player player)
    {
        return !IsAtMaxStateIndex && Helper.LocalPlayerIsWithinDistance(transform.position, Player.UseDistance);
    }

    public void OnIsRayed()
    {
        Network_Player player = ComponentManager<Network_Player>.Value;
        if (canvas == null || player == null || !CanInteract(player))
        {
            OnRayExit();
            return;
        }

        if (!HasInteractRequirements(player))
        {
            canvas.displayTextManager.ShowText(Helper.GetTerm(missingRequirementTerm), 0, true, 0);
            return;
        }

        canvas.displayTextManager.ShowText(Helper.GetTerm(interactTerm), MyInput.Keybinds["Interact"].MainKey, 0, 0, true);
        if (MyInput.GetButtonDown("Interact"))
        {
            SendOnInteractNetwork(player);
        }
    }

    public void OnRayEnter()
    {
    }

    public void OnRayExit()
    {
        if (canvas != null)
        {
            canvas.displayTextManager.HideDisplayTexts();
        }
    }
}
