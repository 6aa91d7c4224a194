/*
 * Tests that KeyGen keys keep a fixed shape, pass KeyGen's own validation, fail it after small
 * edits, and read back to the fields that made them. newKeyInfo is also used by the batch tests.
 */
using System ;
using Xunit ;

namespace CyreZo.Tests
{
	/// <summary>
	/// Makes, validates and reads back product keys through KeyGen.
	/// </summary>
	public class KeyGenTests
	{
		/// <summary>
		/// Three dash-separated groups of 5, 5 and 4 characters, drawn from the 32 symbols 0-9 and
		/// A-V and anchored at the end; each test puts the prefix pattern in front.
		/// </summary>
		private const string STR_BODY = "[0-9A-V]{5}-[0-9A-V]{5}-[0-9A-V]{4}$" ;

		/// <summary>
		/// Returns the key information of a Network key with a one month trial.
		/// </summary>
		internal static ProductKeyInfo newKeyInfo(long intProductId)
		{
			ProductKeyInfo rslt = new ProductKeyInfo() ;
			rslt.Prefix = "ABCDE" ;
			rslt.DistMode = DistributionMode.Network ;
			rslt.LicenseLimit = 10 ;
			rslt.ProductId = intProductId ;
			rslt.TrialPeriod = TrialPeriod.OneMonth ;
			return rslt ;
		}

		[Fact]
		public void GenProductKey_WritesPrefixAndBody()
		{
			ProductKeyInfo objInfo = newKeyInfo(1) ;
			Assert.Matches("^ABCDE-" + STR_BODY , KeyGen.genProductKey(ref objInfo)) ;

			// A ten-character prefix is split into two groups of five, and because the info is
			// passed by ref, the caller sees the rewritten prefix.
			objInfo.Prefix = "ABCDEFGHIJ" ;
			string strKey = KeyGen.genProductKey(ref objInfo) ;
			Assert.Equal("ABCDE-FGHIJ" , objInfo.Prefix) ;
			Assert.Matches("^ABCDE-FGHIJ-" + STR_BODY , strKey) ;
		}

		[Fact]
		public void ValidateKey_AcceptsMadeKeyAndRejectsOthers()
		{
			ProductKeyInfo objInfo = newKeyInfo(1) ;
			string strKey = KeyGen.genProductKey(ref objInfo) ;
			KeyGen.validateKey(strKey) ;

			// Each bad key gets its own message. An empty key and a key with one extra character
			// fail early, while one changed character in the last or first body position keeps the
			// length and so fails the suffix check instead.
			Assert.Equal("Empty product key." ,
				Assert.Throws<ApplicationException>(() => KeyGen.validateKey("")).Message) ;
			Assert.Equal("Invalid product key size." ,
				Assert.Throws<ApplicationException>(() => KeyGen.validateKey(strKey + "0")).Message) ;
			Assert.Equal("Invalid key suffix." ,
				Assert.Throws<ApplicationException>(() => KeyGen.validateKey(strKey.Substring(0 , strKey.Length - 1) + "V")).Message) ;
			Assert.Equal("Invalid key suffix." ,
				Assert.Throws<ApplicationException>(() => KeyGen.validateKey(strKey.Substring(0 , 6) + "0" + strKey.Substring(7))).Message) ;
		}

		[Fact]
		public void GenProdKeyInfo_ReadsBackWhatMadeTheKey()
		{
			// 4294967295 is 2^32 - 1; with the largest licence limit and OneYear, the top value of
			// the 3 trial bits, every field sits at its maximum, so any overlap between packed
			// fields would show in the read-back.
			ProductKeyInfo objInfo = newKeyInfo(4294967295) ;
			objInfo.LicenseLimit = KeyGen.INT_MAX_LIC_LIMIT ;
			objInfo.TrialPeriod = TrialPeriod.OneYear ;

			ProductKeyInfo objRead = KeyGen.genProdKeyInfo(KeyGen.genProductKey(ref objInfo)) ;
			Assert.Equal("ABCDE" , objRead.Prefix) ;
			Assert.Equal(DistributionMode.Network , objRead.DistMode) ;
			Assert.Equal(KeyGen.INT_MAX_LIC_LIMIT , objRead.LicenseLimit) ;
			Assert.Equal(4294967295 , objRead.ProductId) ;
			Assert.Equal(TrialPeriod.OneYear , objRead.TrialPeriod) ;
		}

		[Fact]
		public void IsNumeric_TellsDigitsFromOthers()
		{
			Assert.True(KeyGen.isNumeric("0123")) ;
			Assert.False(KeyGen.isNumeric("12a4")) ;
		}
	}
}
