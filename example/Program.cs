/*
 * Builds key information for a Network key with a ten-licence limit and a one-month trial, and
 * makes a key for each product id in a range. It then passes the last key through validation,
 * field read-back and batch lookup, and ends by comparing a string's hash with itself.
 */
using System ;

namespace CyreZo.Example
{
	/// <summary>
	/// Makes the keys of a small batch, reads one back and finds its batch.
	/// </summary>
	public class Program
	{
		public static void Main()
		{
			ProductKeyInfo objBegin = new ProductKeyInfo() ;
			objBegin.Prefix = "CYREZ" ;
			objBegin.DistMode = DistributionMode.Network ;
			objBegin.LicenseLimit = 10 ;
			objBegin.TrialPeriod = TrialPeriod.OneMonth ;
			objBegin.ProductId = 1 ;
			ProductKeyInfo objEnd = objBegin ;
			objEnd.ProductId = 3 ;

			string strKey = "" ;
			ProductKeyInfo objKeyInfo = objBegin ;
			// The bounds are inclusive, so ids run from objBegin.ProductId to objEnd.ProductId as
			// they stand at this point, and strKey keeps only the last key made.
			for (long intId = objBegin.ProductId ; intId <= objEnd.ProductId ; intId ++ )
			{
				objKeyInfo.ProductId = intId ;
				strKey = KeyGen.genProductKey(ref objKeyInfo) ;
				Console.WriteLine("Key of product " + intId + ": " + strKey) ;
			}

			// Throws ApplicationException for an empty, wrongly sized or wrongly suffixed key, so
			// reaching the next line means the key passed.
			KeyGen.validateKey(strKey) ;
			ProductKeyInfo objRead = KeyGen.genProdKeyInfo(strKey) ;
			Console.WriteLine("Read back from " + strKey + ": prefix " + objRead.Prefix
				+ ", mode " + objRead.DistMode + ", licence limit " + objRead.LicenseLimit
				+ ", product id " + objRead.ProductId + ", trial " + objRead.TrialPeriod) ;

			ProductKeyBatches objBatches = new ProductKeyBatches() ;
			ProductKeysBatch objBatch = new ProductKeysBatch() ;
			objBatch.BeginningKey = objBegin ;
			objBatch.EndingKey = objEnd ;
			objBatches.Add(objBatch) ;
			// GetBatchOfKey returns null when no batch's id range and fields match the key.
			ProductKeysBatch objFound = objBatches.GetBatchOfKey(strKey) ;
			objFound.ActivateKey() ;
			Console.WriteLine("Batch of the key: product ids " + objFound.BeginningKey.ProductId
				+ " to " + objFound.EndingKey.ProductId + ", one key activated") ;

			Console.WriteLine("IsEqualHash(\"secret\", \"secret\"): " + KeyHash.IsEqualHash("secret" , "secret")) ;
		}
	}
}
