/*
 * Tests that a batch counts activations up to the number of ids in its range, that the collection
 * finds a key's batch by id range and matching fields, and that removal by index takes a batch out
 * of the search.
 */
using System ;
using Xunit ;

namespace CyreZo.Tests
{
	/// <summary>
	/// Counts activations in a batch and finds the batch of a key.
	/// </summary>
	public class ProductKeyBatchesTests
	{
		private static ProductKeysBatch newBatch(long intBeginId , long intEndId)
		{
			ProductKeysBatch rslt = new ProductKeysBatch() ;
			rslt.BeginningKey = KeyGenTests.newKeyInfo(intBeginId) ;
			rslt.EndingKey = KeyGenTests.newKeyInfo(intEndId) ;
			return rslt ;
		}

		private static string makeKey(ProductKeyInfo objInfo)
		{
			return KeyGen.genProductKey(ref objInfo) ;
		}

		[Fact]
		public void ActivateKey_AllowsOneActivationPerIdOfTheBatch()
		{
			// Ids 5 to 7 inclusive allow three activations and the fourth throws; after three
			// deactivations a fourth throws as well, so the count stays between zero and the range
			// size.
			ProductKeysBatch objBatch = newBatch(5 , 7) ;
			for (int index = 0 ; index < 3 ; index ++ )
				objBatch.ActivateKey() ;
			Assert.Throws<ApplicationException>(() => objBatch.ActivateKey()) ;

			for (int index = 0 ; index < 3 ; index ++ )
				objBatch.DeactivateKey() ;
			Assert.Throws<ApplicationException>(() => objBatch.DeactivateKey()) ;
		}

		[Fact]
		public void GetBatchOfKey_FindsTheBatchWhoseRangeAndFieldsMatch()
		{
			ProductKeyBatches objBatches = new ProductKeyBatches() ;
			objBatches.Add(newBatch(1 , 3)) ;
			// 2147483648 is 2^31, so this batch covers ids past int.MaxValue, such as 3000000000
			// below.
			objBatches.Add(newBatch(2147483648 , 4294967295)) ;

			Assert.Same(objBatches[0] , objBatches.GetBatchOfKey(makeKey(KeyGenTests.newKeyInfo(3)))) ;
			Assert.Same(objBatches[1] , objBatches.GetBatchOfKey(makeKey(KeyGenTests.newKeyInfo(3000000000)))) ;
			// Id 4 falls in the gap between the two ranges; id 2 lies in the first range but has a
			// different trial period, so neither key finds a batch.
			Assert.Null(objBatches.GetBatchOfKey(makeKey(KeyGenTests.newKeyInfo(4)))) ;
			ProductKeyInfo objOtherTrial = KeyGenTests.newKeyInfo(2) ;
			objOtherTrial.TrialPeriod = TrialPeriod.None ;
			Assert.Null(objBatches.GetBatchOfKey(makeKey(objOtherTrial))) ;

			Assert.Equal("Invalid or empty product key." ,
				Assert.Throws<ApplicationException>(() => objBatches.GetBatchOfKey(null)).Message) ;
			Assert.Equal("Invalid or empty product key." ,
				Assert.Throws<ApplicationException>(() => objBatches.GetBatchOfKey("")).Message) ;
		}

		[Fact]
		public void Remove_TakesTheBatchOut()
		{
			ProductKeyBatches objBatches = new ProductKeyBatches() ;
			objBatches.Add(newBatch(1 , 3)) ;
			objBatches.Add(newBatch(4 , 6)) ;

			objBatches.Remove(0) ;
			Assert.Single(objBatches) ;
			// Id 2 belonged only to the removed batch, so no batch is found for it now.
			Assert.Null(objBatches.GetBatchOfKey(makeKey(KeyGenTests.newKeyInfo(2)))) ;
		}
	}
}
