using Quadanor.Core;
using Quadanor.Core.Events;

/// <summary>
/// Announces the area the player moves to: OnActiveObjectChanged is raised with the area's name.
/// </summary>
public class ActiveObjectResolver : Singleton<ActiveObjectResolver>
{
    public EventString OnActiveObjectChanged = new EventString();
}
