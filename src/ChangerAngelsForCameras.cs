/*
 * Sets the assigned camera orbit's YMin to MinY when ChangeAngelMinY is called; without an orbit
 * nothing happens.
 */
using Quadanor.Riddlord.Camera;
using UnityEngine;

public class ChangerAngelsForCameras : MonoBehaviour
{
    [SerializeField]
    public CameraOrbitCenter CameraOrbit;
    [SerializeField]
    public float MinY;
   
    public void ChangeAngelMinY()
    {
        if(CameraOrbit != null)
        {
            CameraOrbit.YMin = MinY;
        }
        
    }
}
