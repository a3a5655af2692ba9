using Quadanor.Core;
using Quadanor.Riddlord.Inventory;
using UnityEngine;

/// <summary>
/// Resets the shared material's dissolve so it does not carry over a previous value.
/// </summary>
public class CylinderFocusResetMaterial : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // sharedMaterial changes the material asset itself, so every renderer using it is
        // affected.
        GetComponent<MeshRenderer>().sharedMaterial.SetFloat("_DissolveAmount", 0f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
