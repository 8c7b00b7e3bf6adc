using System.Linq;

namespace AL
{
	/// <summary>
	/// A base whose ToString lists the public fields as name=value.
	/// </summary>
	public class MemberToString
	{
		public override string ToString()
		{
			return string.Join(", ", GetType().GetFields().Select(f => f.Name + "=" + f.GetValue(this)));
		}
	}
}
