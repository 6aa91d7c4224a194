using System ;

namespace CyreZo
{
	/// <summary>
	/// The distribution mode of a product key, stored in its first 2 bits.
	/// </summary>
	public enum DistributionMode
	{
		Standalone = 0 ,
		Network = 1
	}
}
