using System ;

namespace CyreZo
{
	/// <summary>
	/// The trial period of a product key, stored in 3 bits.
	/// </summary>
	public enum TrialPeriod
	{
		None = 0 ,
		OneWeek = 1 ,
		TwoWeeks = 2 ,
		OneMonth = 3 ,
		TwoMonths = 4 ,
		ThreeMonths = 5 ,
		SixMonths = 6 ,
		OneYear = 7
	}
}
