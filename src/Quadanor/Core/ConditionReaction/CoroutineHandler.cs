/*
 * An empty Singleton component; ReactionCollection hands its instance to delayed reactions that
 * set UseCoroutineHandler.
 */
using UnityEngine;

namespace Quadanor.Core.ConditionReaction{
    public class CoroutineHandler:Singleton<CoroutineHandler> {

    }
}
