using System ;
using System.Collections ;

namespace CyreZo
{
	/// <summary>
	/// Maintains a collection of product keys batches.
	/// </summary>
	public class ProductKeyBatches:CollectionBase
	{
		/// <summary>
		/// Gets the batch at the apecified index.
		/// </summary>
		public ProductKeysBatch this[int index]
		{
			get{return (ProductKeysBatch)List[index];}
		}

		/// <summary>
		/// Adds a batch to the collection
		/// </summary>
		public int Add(ProductKeysBatch batchOfRelKeys)
		{
			return List.Add(batchOfRelKeys);
		}

		/// <summary>
		/// Removes the batch at the specified index from the collection.
		/// </summary>
		public void Remove(int index)
		{
			List.RemoveAt(index);
		}

		/// <summary>
		/// Searches the batches and returns the batch that a specified 
		/// key belongs to.
		/// </summary>
		/// <param name="productKey">The product key to search for.</param>
		/// <returns>A ProductKeysBatch object that contains the key or null.</returns>
		public ProductKeysBatch GetBatchOfKey(string productKey)
		{
			ProductKeyInfo keyInfo ;
			int batchIndex ;
			ProductKeysBatch currentBatch = null  , batchOfKey = null ;

			if (productKey == null )
				throw new ApplicationException("Invalid or empty product key."); 

			if (productKey.Length == 0 ) 
				throw new ApplicationException("Invalid or empty product key."); 
			//loop to see if the key belongs to one of the batches.
			keyInfo = KeyGen.genProdKeyInfo(productKey) ;
			// genProdKeyInfo above throws on a malformed key, so such a key raises an exception
			// instead of returning null.
			for (batchIndex = 0 ; batchIndex < List.Count ; batchIndex ++ )
			{
				currentBatch = (ProductKeysBatch)List[batchIndex] ;

				// Every field but ProductId must equal the beginning key, and ProductId must lie
				// in the inclusive range. The first match wins, so overlapping batches resolve to
				// the lowest index.
				if (currentBatch.BeginningKey.DistMode == keyInfo.DistMode   
					&& currentBatch.BeginningKey.LicenseLimit == keyInfo.LicenseLimit   
					&& currentBatch.BeginningKey.Prefix == keyInfo.Prefix  
					&& currentBatch.BeginningKey.TrialPeriod == keyInfo.TrialPeriod   
					&& keyInfo.ProductId >= currentBatch.BeginningKey.ProductId   
					&& keyInfo.ProductId <= currentBatch.EndingKey.ProductId)
					{
						batchOfKey = currentBatch ; 
						break ; 
					} 
			}
			return batchOfKey;
		}

	}
}
