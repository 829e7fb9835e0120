/*
 * Two serializable camera setups, one for the normal and one for the reversed camera, each giving
 * distance, height limit, and Y and Z rotation.
 */
using UnityEngine;

public class CameraPositionPresets : MonoBehaviour
{	

    [System.Serializable]
    public struct CameraPreset
    {
        public float Distance; 
        public float MaxDistanceY;
        public float RotationY;
        public float RotationZ;
    }

    public CameraPreset normalCameraPreset;
    public CameraPreset reversedCameraPreset;

}
