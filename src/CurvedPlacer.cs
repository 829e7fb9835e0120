/*
 * Moves one transform to a target's position plus an offset, bent the same way as a curved-world
 * material, so the transform follows what that material draws. It runs in the editor as well as in
 * play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CurvedPlacer : MonoBehaviour
{
        public Transform target;
        public Transform transformToMove;

        // Offset added to the target position
        [SerializeField]
        private Vector3 positionOffset = Vector3.zero;

        [SerializeField]
        private Material curvedMaterial;

        [SerializeField]
        private float _BendFalloff = 185;


        private Vector3 _BendAmount
        {
                get { return curvedMaterial.GetVector("_BendAmount"); }
        }

        /// <summary>
        /// Points within _BendFalloff of the main camera are not moved. Past that, the extra
        /// distance is squared, scaled by 0.0001 and multiplied by the material's _BendAmount: at
        /// distance 205 with falloff 185, 20 squared is 400, so the shift is 0.04 × _BendAmount.
        /// </summary>
        private Vector3 GetCurved(Vector3 world)
        {
                Vector3 camPos = Camera.main.transform.position;

                float dist = Vector3.Distance(world, camPos);
                dist = Mathf.Max(0, dist - _BendFalloff);
                dist *= dist;

                world += dist * 0.0001f * _BendAmount;

                return world;
        }


        private void Update()
        {
                // Stops early while any reference is unassigned, which matters in edit mode when
                // fields are still empty.
                if (transformToMove == null || target == null || curvedMaterial == null)
                        return;

                Vector3 curvedPosition = GetCurved(target.position + positionOffset);

                transformToMove.position = curvedPosition;
        }
}
