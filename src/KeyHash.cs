/*
 * Converts strings to and from bytes under one shared encoding choice, and computes SHA-1 and MD5
 * digests over those bytes. The static SecurityEncoding field is read by the byte conversions, and
 * through them by both hash methods, so it should be set before hashing; when it is unset or holds
 * any other type, ASCII is used. KeyGen hashes its constant through getMD5HashByteArray, so a
 * Unicode setting gives different input bytes than ASCII and changes the mask that keys are XORed
 * with.
 */
using System ;
using System.Text ; 
using System.Security.Cryptography; 
namespace CyreZo
{
	/// <summary>
	/// Summary description for KeyHash.
	/// </summary>
	public class KeyHash
	{
		/// <summary>
		/// Holds an encoding Type such as typeof(UTF8Encoding), matched by exact type with ==, so
		/// null or a subclass falls through to the ASCII branch.
		/// </summary>
		private static Type m_objEncoding ;

		/// <summary>
		/// Assigning here changes behavior for all callers at once, since the backing field is
		/// static.
		/// </summary>
		public static Type SecurityEncoding 
		{
			get 
			{
				return m_objEncoding ;
			}
			set 
			{
				m_objEncoding = value ;
			}
		}
		public static byte[]  strToByteArray( string strSource) 
		{
			byte[] bytData = new byte[0] ;  

			if ( m_objEncoding == System.Text.Encoding.ASCII.GetType() )
			{
				ASCIIEncoding objASCIIEncoder = new ASCIIEncoding ();
				bytData =  objASCIIEncoder.GetBytes( strSource); 
			}
			else if ( m_objEncoding == System.Text.Encoding.Unicode.GetType() )  
			{
				UnicodeEncoding objUnicodeEncoder = new UnicodeEncoding () ; 
				bytData = objUnicodeEncoder.GetBytes( strSource); 
			} 
			else if ( m_objEncoding == System.Text.Encoding.UTF8.GetType() ) 
			{
				UTF8Encoding objUTFEncoder = new UTF8Encoding() ; 
				bytData = objUTFEncoder.GetBytes( strSource); 
			} 
			else
			{
				//Just Make ASCII encoding anyThing other than the three options above 
				ASCIIEncoding objASCIIEncoder = new ASCIIEncoding () ; 
				bytData =  objASCIIEncoder.GetBytes( strSource);
			}

			return bytData ;
		}

		public static string  byteArrayToString(byte[] bytSource) 
		{
			string strData = "" ;  

			if (m_objEncoding ==System.Text.Encoding.ASCII.GetType() )
			{
				ASCIIEncoding objASCIIEncoder = new ASCIIEncoding ();
				strData =   objASCIIEncoder.GetString( bytSource ); 
			}
			else if ( m_objEncoding == System.Text.Encoding.Unicode.GetType() )  
			{
				UnicodeEncoding objUnicodeEncoder = new UnicodeEncoding () ; 
				strData =  objUnicodeEncoder.GetString( bytSource );
			} 
			else if ( m_objEncoding == System.Text.Encoding.UTF8.GetType() ) 
			{
				UTF8Encoding objUTFEncoder = new UTF8Encoding() ; 
				strData =  objUTFEncoder.GetString( bytSource );
			} 
			else
			{
				//Just Make ASCII encoding anyThing other than the three options above 
				ASCIIEncoding objASCIIEncoder = new ASCIIEncoding () ; 
				strData =   objASCIIEncoder.GetString( bytSource ); 
			}


			return strData ;
		}

		/// <summary>
		/// Decodes only the first intNoOfBytes bytes; a count beyond the array length makes
		/// GetString throw ArgumentOutOfRangeException.
		/// </summary>
		public static string  byteArrayToString(byte[] bytSource, int intNoOfBytes   ) 
		{
			string strData = "" ;  

			if (m_objEncoding ==System.Text.Encoding.ASCII.GetType() )
			{
				ASCIIEncoding objASCIIEncoder = new ASCIIEncoding ();

				strData =   objASCIIEncoder.GetString( bytSource , 0, intNoOfBytes  ); 
			}
			else if ( m_objEncoding == System.Text.Encoding.Unicode.GetType() ) 
				//Unicode  
			{
				UnicodeEncoding objUnicodeEncoder = new UnicodeEncoding () ; 

				strData =   objUnicodeEncoder.GetString( bytSource , 0, intNoOfBytes ); 
			} 
			else if ( m_objEncoding == System.Text.Encoding.UTF8.GetType() ) 
				// "UTF8" 
			{
				UTF8Encoding objUTFEncoder = new UTF8Encoding() ; 
				strData =   objUTFEncoder.GetString( bytSource , 0, intNoOfBytes  ); 
			} 
			else
			{
				//Just Make ASCII encoding anyThing other than the three options above 
				ASCIIEncoding objASCIIEncoder = new ASCIIEncoding () ; 

				strData =   objASCIIEncoder.GetString( bytSource , 0, intNoOfBytes  ); 
			}

			return strData ; 
		}


		/// <summary>
		/// Returns the 20-byte SHA-1 digest of the string's bytes under the current encoding;
		/// errors are rethrown unchanged.
		/// </summary>
		public static byte[] getHashByteArray(string strSource)
		{
			byte[] bytData = new byte[0]; 
			try
			{
				SHA1Managed objSha1 = new SHA1Managed (); 
				
				//Convert string to byte     
					
				bytData = objSha1.ComputeHash( strToByteArray( strSource) ); 
			} 
			catch(Exception)
			{
				throw ; 
			}
			return bytData ; 
		}

		/// <summary>
		/// KeyGen.getRealProductKey derives its XOR mask from this digest of its constant, so the
		/// result must stay the same between key generation and validation.
		/// </summary>
		public static byte[] getMD5HashByteArray(string strSource)
		{
			byte[] bytData = new byte[0]; 
			try
			{
				MD5CryptoServiceProvider objMd5 = new MD5CryptoServiceProvider(); 
				//Convert string to byte     
					
				bytData = objMd5.ComputeHash( strToByteArray( strSource) ); 
			} 
			catch(Exception)
			{
				throw ; 
			}
			return bytData ; 
		}
		
		/// <summary>
		/// Decodes the 16 digest bytes as text under the current encoding, so the result varies
		/// with SecurityEncoding; under ASCII each byte above 127 decodes to '?'.
		/// </summary>
		public static string getMD5HashString(string strSource)
		{
			return byteArrayToString( getMD5HashByteArray(strSource)); 
		}

		public static string getHashString(string strSource)
		{
			string strData = "" ; 
			try
			{
				// Always decodes as UTF-16 regardless of SecurityEncoding, turning the 20 SHA-1
				// bytes into 10 characters.
				UnicodeEncoding objUnicodeEncoder = new UnicodeEncoding () ; 
				strData = objUnicodeEncoder.GetString( getHashByteArray(strSource));
			}
			catch(Exception)
			{
				throw ; 
			}
			
			return strData ;
			
		}

		//using hash function to compare the
		//two data even stored encrypted or not 
		//that stored inside the instance or just 
		//given as sorce string
		public static bool IsEqualHash(string strValue1 , string strValue2)
		{
			bool rslt  = false ; 
			try
			{
				byte[] _bytHash1 = getHashByteArray(strValue1); 
				byte[] _bytHash2 = getHashByteArray(strValue2 ); 
				// The counter reaches the digest length only when no byte differed; both digests
				// are SHA-1, so each has 20 bytes and indexing the second stays in range.
				int intCounter = 0 ; 
				for ( ; 
					intCounter < _bytHash1.Length;
					intCounter ++)
				{
					if (_bytHash1[intCounter] != _bytHash2[intCounter])
					{
						break; 
					}
				}
				if (intCounter >= _bytHash1.Length )
					rslt = true ; 
			}
			catch(Exception)
			{
				throw ; 
			}
			return rslt; 
		}
	}
}
