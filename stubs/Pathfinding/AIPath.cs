// Stand-in for the A* Pathfinding Project's AIPath and AIDestinationSetter. No path is searched:
// AIPath walks its transform straight toward the setter's target at maxSpeed and stops there.
using UnityEngine;

namespace Pathfinding
{
    public class AIDestinationSetter : MonoBehaviour
    {
        public Transform target;
    }

    public class AIPath : MonoBehaviour
    {
        public float maxSpeed = 5;
        public Vector3 velocity { get; private set; }

        private void Update()
        {
            velocity = Vector3.zero;
            var target = GetComponent<AIDestinationSetter>()?.target;
            if (target == null || Time.deltaTime <= 0) return;
            var toTarget = target.position - transform.position;
            var step = Mathf.Min(maxSpeed * Time.deltaTime, toTarget.magnitude);
            if (step <= 0) return;
            velocity = toTarget.normalized * (step / Time.deltaTime);
            transform.position += velocity * Time.deltaTime;
        }
    }
}
