// Stand-in for Unity Standard Assets: SmoothFollow, a camera that follows its target from behind and
// above, easing its height and turn.
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class SmoothFollow : MonoBehaviour
    {
        [SerializeField] Transform target;
        [SerializeField] float distance = 10.0f;
        [SerializeField] float height = 5.0f;
        [SerializeField] float rotationDamping;
        [SerializeField] float heightDamping;

        public void SetTarget(Transform t)
        {
            target = t;
        }

        void LateUpdate()
        {
            if (!target)
                return;
            float wantedRotationAngle = target.eulerAngles.y;
            float wantedHeight = target.position.y + height;
            float currentRotationAngle = transform.eulerAngles.y;
            float currentHeight = transform.position.y;
            // Uses Mathf.Lerp where Standard Assets uses Mathf.LerpAngle, so a turn across 0/360
            // degrees goes the long way round.
            currentRotationAngle = Mathf.Lerp(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
            currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);
            Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
            Vector3 pos = target.position - currentRotation * Vector3.forward * distance;
            pos.y = currentHeight;
            transform.position = pos;
            transform.LookAt(target);
        }
    }
}
