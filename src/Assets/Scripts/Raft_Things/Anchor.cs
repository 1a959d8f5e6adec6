/*
 * Plays a splash sound and particle effect when the anchor moves down through the water surface.
 * It forwards trigger hits to an optional receiver transform as an OnAnchorHit message.
 */
using UnityEngine;

public class Anchor : MonoBehaviour {

    [SerializeField]
    private Transform reciever;
    [SerializeField]
    private WaterFloatDravelin2 waterFloat;
    [FMODUnity.EventRef, SerializeField]
    private string eventRef_waterSplash = string.Empty;

    private float previousY = 0;

    // Update is called once per frame
    void Update () {
        float resetPoint = waterFloat.PrevYPos;
        float currentY = transform.position.y;

        // Fires only on the frame the anchor crosses the surface going down. With the surface at
        // 0, a previous y of 0.2 and a current y of -0.1 trigger one splash, and staying below
        // does not repeat it.
        if(currentY < resetPoint && previousY > resetPoint)
        {
            FMODUnity.RuntimeManager.PlayOneShot(eventRef_waterSplash, transform.position);
            ParticleManager.PlaySystem("WaterSplash_Hook", transform.position, true).transform.SetParent(SingletonGeneric<GameManager>.Singleton.lockedPivot);
        }

        previousY = currentY;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (reciever != null)
        {
            // DontRequireReceiver keeps a receiver that lacks OnAnchorHit from raising an error.
            reciever.SendMessage("OnAnchorHit", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void SetReciever(Transform reciever)
    {
        this.reciever = reciever;
    }
}
