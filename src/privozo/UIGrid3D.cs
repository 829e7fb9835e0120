/*
 * Lays out its children in a grid, fixing the count along one axis and growing the other. It can
 * add a curved vertical offset and tilt across each row. It runs on enable, also in the editor.
 */
using UnityEngine;
using DG.Tweening;

namespace privozo {
    [ExecuteInEditMode]
    public class UIGrid3D : MonoBehaviour {

        [System.Serializable]
        public class EmbelishementData {
            public bool enabled;
            public AnimationCurve curveY;
            /// <summary>
            /// At or above this child count the curve and tilt apply; zero or below keeps them
            /// always on.
            /// </summary>
            public int stopEmbelishementIfFewerThan = 5;
            public float tweenDuration = 0.5f;
            public float startAngle;
            public float endAngle;
        }

        public enum Restriction {
            InfiniteRows,
            InfiniteColumns
        }
        [SerializeField]
        float elevationIncrement;
        public EmbelishementData embelishement;

        public float cellHeight = 2f;
        public float cellWidth = 2f;
        public Vector2 normalizedOffset;
        public Restriction restriction;

        // Number of objects in one row or column depending on your restriction
        public int rowColumnMax = 2;

        public void ArrangeElements () {
            int count = transform.childCount;
            int rows, columns;
            // Ceiling division: 5 children with rowColumnMax 2 and InfiniteRows give 2 columns and
            // 3 rows; zero children place nothing.
            if (restriction == Restriction.InfiniteColumns) {
                rows = rowColumnMax;
                columns = (count / rows) + ((count % rows) == 0 ? 0 : 1);
            } else {
                columns = rowColumnMax;
                rows = (count / columns) + ((count % columns) == 0 ? 0 : 1);
            }

            float totalWidth = (columns - 1) * cellWidth;
            float totalHeight = (rows - 1) * cellHeight;

            // normalizedOffset scales the grid span; with cell size 2, 2 columns and 3 rows,
            // (-0.5, 0.5) gives x from -1 to 1 and y from 2 to -2, centring the grid.
            Vector3 offset = new Vector3 (totalWidth * normalizedOffset.x, totalHeight * normalizedOffset.y, 0);
            float z = 0f;
            for (int row = 0; row < rows; row++) {
                for (int col = 0; col < columns; col ++) {
                    // Row-major order; the last row may be short, which ends the layout early.
                    int index = row * columns + col;
                    if (index >= count) {
                        return;
                    }

                    Transform child = transform.GetChild (index);
                    Vector3 pos = offset + new Vector3 (col * cellWidth, -row * cellHeight, z);
                    if (embelishement.enabled) {
                        // With 3 columns, columns 0, 1 and 2 map to 0, 0.5 and 1; a single column
                        // uses 0.5.
                        float normalizedX = (columns > 1 ? (col * 1f / (columns - 1)) : 0.5f);
                        float offsetY = embelishement.curveY.Evaluate(normalizedX);
                        float angle = Mathf.Lerp(embelishement.startAngle, embelishement.endAngle, normalizedX);

                        if (embelishement.stopEmbelishementIfFewerThan > 0 && embelishement.stopEmbelishementIfFewerThan > count) {
                            offsetY = 0;
                            angle = 0;
                        }
                        
                        pos += new Vector3(0, offsetY, 0);
                        Vector3 currentAngle = child.localEulerAngles;
                        currentAngle.z = angle;

                        if (Application.isPlaying) {
                            // Killing earlier tweens keeps repeated calls from running two moves
                            // at once.
                            child.DOKill(false);
                            child.DOLocalMove (pos, embelishement.tweenDuration, false);
                            child.DOLocalRotate (currentAngle, embelishement.tweenDuration);
                        } else {
                            child.localPosition = pos;
                            child.localEulerAngles = currentAngle;
                        }
                    } else {
                        child.localPosition = pos;
                        // Without embellishment, rotation is reset fully, not only around z.
                        child.localRotation = Quaternion.identity;
                    }
                    // Each placed child sits elevationIncrement further along z than the previous
                    // one.
                    z += elevationIncrement;
                }
            }
        }

        void OnEnable() {
            ArrangeElements();
        }
    }
}
