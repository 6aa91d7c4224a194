/*
 * Checks KeyHash's SHA-1 and MD5 helpers against the platform hashes, and checks that the static
 * SecurityEncoding picks the encoding of its string and byte conversions.
 */
using System ;
using System.Security.Cryptography ;
using System.Text ;
using Xunit ;

//KeyHash.SecurityEncoding is static and steers the key hash too.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CyreZo.Tests
{
	/// <summary>
	/// Hashes, compares and converts strings through KeyHash.
	/// </summary>
	public class KeyHashTests
	{
		[Fact]
		public void Hashes_AreSha1AndMd5OfTheText()
		{
			byte[] bytText = Encoding.ASCII.GetBytes("secret") ;
			Assert.Equal(SHA1.HashData(bytText) , KeyHash.getHashByteArray("secret")) ;
			Assert.Equal(MD5.HashData(bytText) , KeyHash.getMD5HashByteArray("secret")) ;
			// Both string forms decode raw hash bytes: SHA-1's 20 bytes become 10 UTF-16 chars,
			// and MD5's 16 bytes are read as ASCII.
			Assert.Equal(Encoding.Unicode.GetString(SHA1.HashData(bytText)) , KeyHash.getHashString("secret")) ;
			Assert.Equal(Encoding.ASCII.GetString(MD5.HashData(bytText)) , KeyHash.getMD5HashString("secret")) ;

			Assert.True(KeyHash.IsEqualHash("secret" , "secret")) ;
			Assert.False(KeyHash.IsEqualHash("secret" , "Secret")) ;
		}

		private static void assertConversions(Type objType , Encoding objEncoding , string strExpected)
		{
			KeyHash.SecurityEncoding = objType ;
			byte[] bytData = KeyHash.strToByteArray("aé") ;
			Assert.Equal(objEncoding.GetBytes("aé") , bytData) ;
			Assert.Equal(strExpected , KeyHash.byteArrayToString(bytData)) ;
			// The count limits how many bytes become text: "a" takes 2 bytes in UTF-16 and 1 in
			// UTF-8 or ASCII.
			Assert.Equal("a" , KeyHash.byteArrayToString(bytData , objEncoding.GetByteCount("a"))) ;
		}

		[Fact]
		public void SecurityEncoding_SteersConversionsAndFallsBackToAscii()
		{
			try
			{
				assertConversions(Encoding.Unicode.GetType() , Encoding.Unicode , "aé") ;
				assertConversions(Encoding.UTF8.GetType() , Encoding.UTF8 , "aé") ;
				// ASCII cannot hold "é", which comes back as "?"; null and a non-encoding type act
				// the same way.
				assertConversions(Encoding.ASCII.GetType() , Encoding.ASCII , "a?") ;
				assertConversions(null , Encoding.ASCII , "a?") ;
				assertConversions(typeof(string) , Encoding.ASCII , "a?") ;
			}
			finally
			{
				// Resetting in finally keeps later tests on the ASCII behaviour even when an
				// assertion fails.
				KeyHash.SecurityEncoding = null ;
			}
		}
	}
}
