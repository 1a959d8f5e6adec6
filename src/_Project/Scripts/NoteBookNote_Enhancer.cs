/*
 * Lets a click enlarge a notebook note at a shared enhance point, and a second click return it. A
 * static reference to the enlarged note ensures only one is enlarged at a time; clicks on other
 * notes are ignored meanwhile. ToggleEnhancement flips the state and starts RescaleNote, which
 * reparents the note and animates its position and scale over 0.1 seconds. ResetToNormal snaps the
 * note back immediately. The note's Animator stays off while it is enlarged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class NoteBookNote_Enhancer : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Returns true if there is currently a noteBookNote enhanced
    /// </summary>
    public static bool IsEnhacedOnNote
    {
        get
        {
            return currentEnhancedNote != null;
        }
    }

    [SerializeField]
    private float enhanceScale = 1.5f;
    [SerializeField]
    private Vector3 enhanceOffset = Vector3.zero;
    private bool canBeEnhanced = true;
    public static NoteBookNote_Enhancer currentEnhancedNote;
    private static Transform enhancePoint;
    private bool isEnhanced;
    private Vector3 noteStartLocalPos;
    private Vector3 noteStartLocalScale;
    private Transform noteStartParent;
    private Canvas subCanvas;
    private int noteStartSiblingIndex;
    private Animator animator;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        canBeEnhanced = true;

        // The original placement is captured once here and restored on return, so any later change
        // to the note's parent or position would be overwritten.
        noteStartLocalPos = transform.localPosition;
        noteStartLocalScale = transform.localScale;
        noteStartParent = transform.parent;
        noteStartSiblingIndex = transform.GetSiblingIndex();
    }

    private void Start()
    {
        // enhancePoint is static: the first note to start fetches it from the local player's
        // NoteBookUI, and the others reuse it.
        if(enhancePoint == null)
        {
            NoteBookUI nb = ComponentManager<Network_Player>.Value.NoteBookUI;
            if(nb != null)
            {
                enhancePoint = nb.enhancePoint;
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (currentEnhancedNote != null && currentEnhancedNote != this)
        {
            return;
        }

        ToggleEnhancement();
    }

    public void ResetToNormal()
    {
        // Stops any running rescale so it cannot move the note again after the snap back.
        StopAllCoroutines();

        isEnhanced = false;
        canBeEnhanced = true;
        transform.SetParent(noteStartParent);
        transform.SetSiblingIndex(noteStartSiblingIndex);
        transform.localPosition = noteStartLocalPos;
        transform.localScale = noteStartLocalScale;

        if(currentEnhancedNote == this)
        {
            currentEnhancedNote = null;
        }
    }

    public void ToggleEnhancement()
    {
        if (canBeEnhanced)
        {
            isEnhanced = !isEnhanced;

            if (isEnhanced)
            {
                animator.enabled = false;
                currentEnhancedNote = this;
            }
            else
            {
                // Once shrinking starts, toggling is blocked for 0.25 seconds. ResetEnhanceFlag
                // then allows it again and re-enables the animator.
                canBeEnhanced = false;
                Invoke("ResetEnhanceFlag", 0.25f);
            }

            StopAllCoroutines();
            StartCoroutine(RescaleNote());

        }
    }

    private void ResetEnhanceFlag()
    {
        canBeEnhanced = true;
        animator.enabled = true;
    }

    private IEnumerator RescaleNote()
    {
        float totalEnhanceTime = .1f;
        float startTime = Time.time;

        // The note is reparented first, so the lerp runs in the new parent's local space.
        transform.SetParentSafe(isEnhanced ? enhancePoint : noteStartParent);

        var startScale = transform.localScale;
        var targetScale = isEnhanced ? new Vector3(enhanceScale, enhanceScale, enhanceScale) : noteStartLocalScale;

        var startPosition = transform.localPosition;
        var targetPosition = isEnhanced ? Vector3.zero + enhanceOffset : noteStartLocalPos;

        var animator = GetComponent<Animator>();
        animator.enabled = !isEnhanced;

        while (true)
        {
            // t overshoots 1 on the last frame. Vector3.Lerp clamps t, so the note lands exactly
            // on the target.
            float t = (Time.time - startTime) / totalEnhanceTime;

            transform.localPosition = Vector3.Lerp(startPosition, targetPosition, t);
            transform.localScale = Vector3.Lerp(startScale, targetScale, t);

            if (t >= 1)
                break;

            yield return null;
        }

        // The note is released only after the shrink finishes, so other notes stay unclickable
        // until then.
        if(!isEnhanced && currentEnhancedNote == this)
        {
            currentEnhancedNote = null;
        }

        if(!isEnhanced)
        {
            transform.SetSiblingIndex(noteStartSiblingIndex);
        }
    }
}
