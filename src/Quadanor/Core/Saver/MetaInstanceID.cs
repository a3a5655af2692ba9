/*
 * Holds a string array with Count slots, each starting as null.
 */
namespace Quadanor.Core.Saver
{
	public class MetaInstanceID
	{
		public string[] InstanceID;
		public MetaInstanceID(int Count)
		{
			InstanceID = new string[Count];
		}
	}
}
