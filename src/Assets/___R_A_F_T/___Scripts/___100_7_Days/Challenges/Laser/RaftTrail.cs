/*
 * Keeps two wake particle systems playing while the raft moves and stopped while it is still, and
 * pins them at world height 0 under two foundation blocks at the raft's rear corners. The blocks
 * are chosen in Start, again whenever either is missing, and again every updateTrailPosRate
 * minutes.
 */
using UnityEngine;

public class RaftTrail : MonoBehaviour
{
    [SerializeField] private ParticleSystem trailL;
    [SerializeField] private ParticleSystem trailR;
    [SerializeField] private Raft raft;
    [SerializeField] private Transform raftCenterTransform;
    /// <summary>
    /// In minutes: Update compares the timer against this times 60 seconds, so 1 means once a
    /// minute.
    /// </summary>
    [SerializeField] private float updateTrailPosRate = 1f;

    private float timer = 0;
    private Block leftBlock;
    private Block rightBlock;

    private void Start()
    {
        FindCorrectBlocks();
    }

    private void Update()
    {
        timer += Time.deltaTime;
        if (timer >= updateTrailPosRate * 60f || leftBlock == null || rightBlock == null)
        {
            timer = 0;
            FindCorrectBlocks();
        }

        if (raft.Moving == false)
        {
            if (trailL.isPlaying)
                trailL.Stop();

            if (trailR.isPlaying)
                trailR.Stop();
        }
        else
        {
            if (trailL.isPlaying == false)
                trailL.Play();

            if (trailR.isPlaying == false)
                trailR.Play();
        }


        if (leftBlock != null)
        {
            Vector3 v = leftBlock.transform.position;
            // y forced to 0 so the trail sits at world height 0 whatever the block's height.
            trailL.transform.position = new Vector3(v.x, 0f, v.z);
        }

        if (rightBlock != null)
        {
            Vector3 v = rightBlock.transform.position;
            trailR.transform.position = new Vector3(v.x, 0f, v.z);
        }
    }

    private void FindCorrectBlocks()
    {
        Vector3 forward = Raft.direction.normalized;
        // For forward (0,0,1) this cross product is (-1,0,0), the raft's left side, which is why
        // center + right * offset selects leftBlock.
        Vector3 right = Vector3.Cross(forward, Vector3.up);
        Vector3 center = raftCenterTransform.position;
        forward.y = right.y = center.y = 0f;

        // Probe points 1000 units to each side and 500 behind, so the nearest foundation is the
        // one farthest out on that side toward the rear.
        float offset = 1000;

        Block temp = BlockCreator.ClosestFoundationToPosition(center + right * offset - forward * (offset / 2f));
        // A null result keeps the previously found block.
        if (temp != null)
            leftBlock = temp;
        temp = BlockCreator.ClosestFoundationToPosition(center - right * offset - forward * (offset / 2f));
        if (temp != null)
            rightBlock = temp;
    }


}
