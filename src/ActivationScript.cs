using Quadanor.Core.ConditionReaction;
using UnityEngine;

/// <summary>
/// Activation of reaction collection via script
/// </summary>
public class ActivationScript : MonoBehaviour
{
    bool m_isActive;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
            
    }

    /// <summary>
    /// Reacts only on the first enable that finds a ReactionCollection; later enables do nothing.
    /// </summary>
    private void OnEnable()
    {
        if (m_isActive) return;
        ReactionCollection reaction = GetComponent<ReactionCollection>();
        if (reaction != null)
        {
            reaction.React();
            m_isActive = true;
        }
    }
    

    
}
