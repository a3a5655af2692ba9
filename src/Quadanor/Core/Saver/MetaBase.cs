/*
 * Common base of the Meta snapshots; it holds an on/off flag that starts true.
 */
namespace Quadanor.Core.Saver
{
	public class MetaBase
	{
		public bool isOn = true;
	}
}
