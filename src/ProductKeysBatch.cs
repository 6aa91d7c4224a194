/*
 * Counts activations within a range of product ids bounded by two key records; ActivateKey and
 * DeactivateKey move one counter up and down.
 */
using System ;

namespace CyreZo
{
	/// <summary>
	/// Summary description for ProductKeysBatch.
	/// </summary>

	[Serializable()]
	public class ProductKeysBatch
	{
		public ProductKeyInfo BeginningKey;
		public ProductKeyInfo EndingKey ;
		private int used ; 
		public ProductKeysBatch()
		{
			used = 0 ; 
		}

		/// <summary>
		/// With ids 100 to 104, activation succeeds while used is 0 to 4, allowing five.
		/// </summary>
		public void ActivateKey()
		{
			if ( this.used > this.EndingKey.ProductId - this.BeginningKey.ProductId ) 
				throw new ApplicationException("No more keys can be activated in this batch.");
			this.used += 1 ; 
		}
		public void DeactivateKey()
		{
			if ( this.used > 0  ) 
				this.used -= 1 ; 
			else 
				throw new ApplicationException("No more keys can be deactivated in this batch.");
		}
	}
}
