/*
 * Follows a target smoothly in 2D with horizontal look-ahead. When the target moves more than
 * lookAheadMoveThreshold along x in one frame, the aim point jumps lookAheadFactor units ahead in
 * that direction; otherwise it eases back to zero. The camera SmoothDamps toward the target plus
 * that offset, at the depth offset taken in Start, and its y never goes below yPosRestriction.
 * Without a target, Update searches for the object tagged Player at most every half second.
 */
using UnityEngine;

namespace Helpers
{
	public class FollowCamera : MonoBehaviour
	{
        public Transform target;
		public float damping = 1f; 
		public float lookAheadFactor = 3f;
		public float lookAheadReturnSpeed = 0.5f;
		public float lookAheadMoveThreshold = 0.1f;
		public float yPosRestriction = -1;
        public bool follow = true;
		private float offsetZ;
		private Vector3 lastTargetPosition;
		private Vector3 currentVelocity;
		private Vector3 lookAheadPos;
		private bool offsetTaken;


        private float nextTimeToSearch;

        // Use this for initialization
        void Start()
        {
            // Without a target, FindPlayer runs this when it first finds the player. offsetZ keeps
            // the camera's depth distance from the target.
            if (target == null)
            {
                return;
            }
            offsetTaken = true;
            lastTargetPosition = target.position;
            offsetZ = (transform.position - target.position).z;
        }

        // Update is called once per frame
        void Update()
        {
            if (!follow)
            {
                return;
            }

            if (target == null)
            {
                FindPlayer();
                return;
            }
            // only update lookahead pos if accelerating or changed direction
            float xMoveDelta = (target.position - lastTargetPosition).x;

            bool updateLookAheadTarget = Mathf.Abs(xMoveDelta) > lookAheadMoveThreshold;

            if (updateLookAheadTarget)
            {
                // With lookAheadFactor 3, a step of +0.2 in x gives an offset of (3, 0, 0), and a
                // step of -0.2 gives (-3, 0, 0).
                lookAheadPos = lookAheadFactor * Vector3.right * Mathf.Sign(xMoveDelta);
            }
            else
            {
                // With return speed 0.5 the offset shrinks by 0.5 units per second, so a full
                // 3-unit offset fades in 6 seconds.
                lookAheadPos = Vector3.MoveTowards(lookAheadPos, Vector3.zero, Time.deltaTime * lookAheadReturnSpeed);
            }

            // Adding offsetZ on z keeps the camera at its starting depth distance from the target.
            Vector3 aheadTargetPos = target.position + lookAheadPos + Vector3.forward * offsetZ;
            // damping is roughly the time in seconds to reach the aim point; currentVelocity
            // carries over between frames.
            Vector3 newPos = Vector3.SmoothDamp(transform.position, aheadTargetPos, ref currentVelocity, damping);

            // Clamping with an infinite upper bound sets only a floor.
            newPos = new Vector3(newPos.x, Mathf.Clamp(newPos.y, yPosRestriction, Mathf.Infinity), newPos.z);

            transform.position = newPos;

            lastTargetPosition = target.position;
        }

        void FindPlayer()
        {

            if(!follow)
            {
                return;
            }

            /*
             * Find Player
             */
            if (nextTimeToSearch <= Time.time)
            {
                GameObject targetGameObject = GameObject.FindGameObjectWithTag("Player");
                if (targetGameObject != null)
                {
                    target = targetGameObject.transform;
                    // offsetTaken stops a newly found target from retaking the depth offset when
                    // Start already ran with one.
                    if (!offsetTaken)
                    {
                        Start();
                    }
                }
                // Limits the tag search to twice a second, whether or not the player was found.
                nextTimeToSearch = Time.time + 0.5f;
            }
        }

        public void reset()
        {
            transform.position = new Vector3(0, 0, -10);
            // Setting follow to false halts both following and searching until it is set again.
            follow = false;
        }
	}
}
