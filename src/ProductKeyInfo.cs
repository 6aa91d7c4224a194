/*
 * Carries the decoded fields of one product key plus its 70-character bit string.
 */
using System ;

namespace CyreZo
{
	[Serializable()]
	public struct ProductKeyInfo
	{
		public string Prefix ; 
		public DistributionMode DistMode ;
		public long LicenseLimit ;
		public long ProductId ;
		public TrialPeriod TrialPeriod; 
		public string BinaryString ; 
	}

}
