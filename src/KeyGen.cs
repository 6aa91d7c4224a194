using System ;
using System.Text ; 

namespace CyreZo
{
	/// <summary>
	/// Summary description for KeyGen.
	/// </summary>
	public class KeyGen
	{
		/// <summary>
		/// 0xFFFFF is 1,048,575, a 20-bit value, so it fits the 24-bit license field written by
		/// getSourcebytArr.
		/// </summary>
		public const int INT_MAX_LIC_LIMIT = 0xFFFFF ; 
		private const int INT_CHARMAP_CHUNKSIZE = 5 ; 
		/// <summary>
		/// The 70 bits are 2 mode, 6 marker, 24 license limit, 32 product id, 3 trial period and 3
		/// zero bits. 70 / 5 gives 14 key characters.
		/// </summary>
		private const int INT_REALKEY_FULLSIZE	= 70 ;
		public const int INT_PREFIX_CHARS = 5 ; 
		/// <summary>
		/// This is the key length once dashes are removed: 5 prefix characters plus the 14 chunk
		/// characters.
		/// </summary>
		private const int INT_PRODUCTKEY_SIZE = 19 ;
		private const int INT_REALKEY_SUFFIXSIZE = 6 ; 
		private const string STR_HASH_SOURCE = "HASH_SOURCE_PLACEHOLDER" ; 
		/// <summary>
		/// This marker is written at bits 2-7 and checked after decoding in validateKey.
		/// </summary>
		private const string STR_SUFFIX = "110101" ; 
		/// <summary>
		/// Returns the binary value as string of the specified unsigened long  integer.
		/// </summary>
		/// <param name="intV">Number to convert</param>
		private static string intToBinStr(long intV)
		{
			// A negative input matches no branch and returns "". Zero and one return a single
			// digit.
			string strRslt = "" ; 
			long intCarry = 0 ; 

			if (intV == 0 || intV == 1 ) 
				strRslt = intV.ToString();
			else if (intV > 0 )
			{
				while (intV > 0) 
				{
					intCarry = intV % 2 ;
					strRslt = intCarry.ToString() + strRslt ; 
					intV /= 2 ; 
				}
				if (intV > 0)
					strRslt = intV.ToString() + strRslt ;
			}
			return strRslt;
		}
		/// <summary>
		/// Returns the specified integer value as byte array, while keeping the fixed
		/// size oof bytes.
		/// </summary>
		/// <param name="intV"></param>
		/// <param name="intLength"></param>
		/// <returns></returns>
		private static byte[] intToBinArr(long intV , int intLength)
		{
			byte[] rslt ; 
			string strLongBinRslt = intToBinStr(intV);
			int intIndex; 

			strLongBinRslt = strLongBinRslt.PadLeft(intLength , '0') ; 
			rslt = new byte[intLength] ; 
			// PadLeft never truncates, so a value needing more than intLength bits keeps only its
			// leading digits. Example: 5 ("101") with length 2 gives {1,0}.
			for (intIndex= 0 ; intIndex < rslt.Length ; intIndex ++ )
				rslt[intIndex] = byte.Parse(strLongBinRslt.Substring(intIndex,1)); 
			return rslt ;
		}
		/// <summary>
		/// Returns the binary representation of a string.
		/// </summary>
		private static byte[] strToBinArr(string strValue)
		{
			// Every character must be a digit or byte.Parse throws. For example "110101" gives
			// {1,1,0,1,0,1}.
			byte[] rslt = new byte[strValue.Length] ; 
			for(int intIndex = 0 ; intIndex < strValue.Length ; intIndex ++ )
				rslt[intIndex] = byte.Parse(strValue.Substring(intIndex,1)) ;
			return rslt ; 
		}
		/// <summary>
		/// Builds the source binary data for creating the product key.
		/// </summary>
		/// <param name="intDistMode"></param>
		/// <param name="intLicLimit"></param>
		/// <param name="intProductId"></param>
		/// <param name="enTrialPeriod"></param>
		/// <returns></returns>
		private static  byte[] getSourcebytArr(long 	intDistMode ,
			long 	intLicLimit ,
			long 	intProductId ,
			long 	enTrialPeriod)
		{
			//Distribution flag , licence type .
			byte[] rslt = new byte[INT_REALKEY_FULLSIZE] ;
			// Bits 67-69 are never written and stay 0. validateKey relies on that trailing "000".
			byte[] curPiece ; 
			//Writing distribution mode.
			curPiece = intToBinArr(intDistMode,2); 
			Buffer.BlockCopy(curPiece,0,rslt, 0 ,2); 
			//Writing suffix.
			curPiece = strToBinArr(STR_SUFFIX) ; 
			Buffer.BlockCopy(curPiece , 0 ,rslt , 2 , 6 );
			//Writing licences.
			curPiece = intToBinArr(intLicLimit, 24); 
			Buffer.BlockCopy(curPiece , 0 ,rslt , 8 , 24 );
			
			//wrinting product id.
			curPiece = intToBinArr(intProductId ,32); 
			Buffer.BlockCopy(curPiece , 0 ,rslt , 32 , 32 );
			
			//writing trial period
			curPiece = intToBinArr(enTrialPeriod , 3); 
			Buffer.BlockCopy(curPiece , 0 ,rslt , 64 ,3) ; 

			return rslt; 
		}
		/// <summary>
		/// Builds the ProductKey info object from a binary string.
		/// </summary>
		/// <param name="strPrefix"></param>
		/// <param name="strV"></param>
		/// <returns></returns>
		private static  ProductKeyInfo  getProductKeyInfo(string strPrefix , string strV) 
		{
			ProductKeyInfo rslt; 
			rslt.Prefix = strPrefix ; 
			
			// These offsets must match getSourcebytArr. The marker bits 2-7 and the padding bits
			// 67-69 are not read back.
			rslt.DistMode = (DistributionMode) binToInt(strV.Substring(0,2));
			rslt.LicenseLimit = binToInt(strV.Substring(8,24) ) ; 
			rslt.ProductId= binToInt(strV.Substring(32,32)) ;
			rslt.TrialPeriod = (TrialPeriod)binToInt(strV.Substring(64,3));
			rslt.BinaryString = strV; 
			return rslt; 
		}
		/// <summary>
		/// Converts the binary string to a long integer value.
		/// </summary>
		/// <param name="strV"></param>
		/// <returns></returns>
		private static  long binToInt(string strV )
		{
			
			long rslt = 0  ;
			int curPos = 0  ; 
			for (int index  = strV.Length - 1 ;index >= 0  ; index -- )
			{
				// The last character has weight 1, so "101" gives 1*4 + 0*2 + 1*1 = 5.
				rslt += int.Parse(strV.Substring(index , 1)) * (long)Math.Pow(2 , curPos)  ; 
				curPos ++  ; 
			}
			return rslt; 
		}
		/// <summary>
		/// Converts the ubyte array to a long integer value.
		/// </summary>
		/// <param name="bytarrV"></param>
		/// <returns></returns>
		private static long binToInt(byte [] bytarrV)
		{
			
			long rslt = 0  ;
			int curPos = 0  ; 
			for (int index  = bytarrV.Length - 1 ;index >= 0  ; index -- )
			{
				// Each entry is weighted by its position as a bit, whatever its byte value.
				rslt += bytarrV[index] * (long)Math.Pow(2 , curPos)  ; 
				curPos ++  ; 
			}
			return rslt; 
		}
		/// <summary>
		/// Returns the equivalent chunk charecter for a binary value.
		/// </summary>
		/// <param name="intV"></param>
		/// <returns></returns>
		private static string getChunkChar(long intV )
		{
			string rslt ="" ; 

			// This is a base-32 alphabet, 0-9 then A-V, and getChunkValue must stay its exact
			// inverse. Values outside 0-31 return "", which shortens the key.
			switch(intV)
			{
				case 0 : 
				case 1 : 
				case 2 : 
				case 3 : 
				case 4 : 
				case 5 : 
				case 6 : 
				case 7 : 
				case 8 : 
				case 9 : 
					rslt =intV.ToString();
					break ; 
				case 10 : 
					rslt = "A"; 
					break ; 
				case 11 : 
					rslt = "B"; 
					break ; 
				case 12 : 
					rslt = "C"; 
					break ; 
				case 13 : 
					rslt = "D"; 
					break ; 
				case 14 : 
					rslt = "E"; 
					break ; 
				case 15 : 
					rslt = "F"; 
					break ; 
				case 16 : 
					rslt = "G"; 
					break ; 
				case 17 : 
					rslt = "H"; 
					break ;
				case 18 : 
					rslt = "I"; 
					break ; 
				case 19 : 
					rslt= "J"; 
					break ; 
				case 20 : 
					rslt = "K"; 
					break ; 
				case 21 : 
					rslt = "L"; 
					break ; 
				case 22 : 
					rslt = "M"; 
					break ; 
				case 23 : 
					rslt = "N"; 
					break ; 
				case 24 : 
					rslt = "O"; 
					break ; 
				case 25 : 
					rslt = "P"; 
					break ; 
				case 26: 
					rslt = "Q"; 
					break ; 
				case 27 : 
					rslt = "R"; 
					break ; 
				case 28 : 
					rslt = "S"; 
					break ; 
				case 29 : 
					rslt = "T"; 
					break ; 
				case 30 : 
					rslt = "U"; 
					break ; 
				case 31 : 
					rslt = "V"; 
					break ; 
			}
			return rslt; 
		}
		/// <summary>
		/// Returns the numeric value of a chunk character.
		/// </summary>
		/// <param name="strV"></param>
		/// <returns></returns>
		private static int getChunkValue(string strV)
		{
			int rslt = 0 ;
			// Any other string, lowercase letters included, yields 0 rather than an error.
			switch(strV)
			{
				case "0" : 
				case "1" : 
				case "2" : 
				case "3" : 
				case "4" : 
				case "5" : 
				case "6" : 
				case "7" : 
				case "8" : 
				case "9" : 
					rslt = Int32.Parse(strV);
					break ; 
				case "A" : 
					rslt = 10 ; 
					break ; 
				case "B" : 
					rslt = 11 ; 
					break ; 
				case "C" : 
					rslt = 12 ; 
					break ; 
				case "D" : 
					rslt = 13 ; 
					break ; 
				case "E" : 
					rslt = 14 ; 
					break ; 
				case "F" : 
					rslt = 15 ; 
					break ; 
				case "G" : 
					rslt = 16 ; 
					break ; 
				case "H" : 
					rslt = 17 ; 
					break ; 
				case "I" : 
					rslt = 18 ; 
					break ; 
				case "J" : 
					rslt = 19 ; 
					break ; 
				case "K" : 
					rslt = 20 ; 
					break ; 
				case "L" : 
					rslt = 21 ; 
					break ; 
				case "M" : 
					rslt = 22 ; 
					break ; 
				case "N" : 
					rslt = 23 ; 
					break ; 
				case "O" : 
					rslt = 24 ; 
					break ; 
				case "P" : 
					rslt = 25 ; 
					break ; 
				case "Q" : 
					rslt = 26 ; 
					break ; 
				case "R" : 
					rslt = 27 ; 
					break ; 
				case "S" : 
					rslt = 28 ; 
					break ; 
				case "T" : 
					rslt = 29 ; 
					break ; 
				case "U" : 
					rslt = 30 ; 
					break ; 
				case "V" : 
					rslt = 31 ; 
					break ; 
			}
			return rslt; 
		}
		/// <summary>
		/// Returns the full string of a bytearray.
		/// </summary>
		/// <param name="bytarr"></param>
		/// <returns></returns>
		private static string getstrFromBytArr(byte[] bytarr)
		{
			int intPos; 
			StringBuilder rslt = new StringBuilder(""); 
			for (intPos = 0 ; intPos < bytarr.Length ; intPos ++ )
				rslt.Append(bytarr[intPos].ToString());
			return rslt.ToString();
		}
		/// <summary>
		/// Get the full real product key in binary format
		/// XORing the original key to the  ecrypy the
		/// producdt 
		/// </summary>
		/// <param name="bytarrSrc"></param>
		/// <returns></returns>
		private static byte[] getRealProductKey(byte[] bytarrSrc)
		{
			byte[] rslt = new byte[bytarrSrc.Length];
			// The mask depends on KeyHash.SecurityEncoding, since the hash source goes through
			// strToByteArray. Changing the encoding can change every generated key.
			byte[] bytarrHash = KeyHash.getMD5HashByteArray(STR_HASH_SOURCE);
			byte[] curPiece = null;
			byte[] bytarrProdectIdPiece =  null;

			
			// Only the first 64 bits (mode, marker, license limit, product id) are masked. The
			// last 6 pass through unchanged, so validateKey can test the trailing zeros directly.
			int intPieceSize = 64 ; 
			
			curPiece = new byte[intPieceSize];
			bytarrProdectIdPiece = new byte[6]; 
			

			Buffer.BlockCopy(bytarrSrc,0,curPiece,0,intPieceSize);
			Buffer.BlockCopy(bytarrSrc,intPieceSize,bytarrProdectIdPiece,0,6); 
			
			// XOR with the same mask undoes itself, so this one method encodes in genProductKey
			// and decodes in validateKey and genProdKeyInfo.
			curPiece = intToBinArr(binToInt(curPiece) ^ binToInt(bytarrHash) , intPieceSize); 
			Buffer.BlockCopy(curPiece,0,rslt,0,intPieceSize);
			Buffer.BlockCopy(bytarrProdectIdPiece,0,rslt,intPieceSize,6); 
			return rslt; 
		}
		/// <summary>
		/// Changes a binary string to its equivalent string with chars.
		/// </summary>
		/// <param name="strProductKey"></param>
		/// <returns></returns>
		private static string getRealKeyString(string strProductKey)
		{
			string rslt = "" ; 
			string str5BitPiece ; 
			for (int intIndex = 0 ; intIndex < strProductKey.Length ; intIndex ++ )
			{
				str5BitPiece = intToBinStr(getChunkValue(strProductKey.Substring(intIndex , 1)));
				// Each character expands to exactly 5 bits, so 14 characters give the full 70.
				rslt += str5BitPiece.PadLeft(INT_CHARMAP_CHUNKSIZE , '0');
			}
			// Shorter input is padded with zero bits at the end so the offsets read in
			// getProductKeyInfo stay in range.
			rslt = rslt.PadRight(INT_REALKEY_FULLSIZE , '0' ); 
			return rslt; 
		}
		/// <summary>
		/// Determines if a string is a numeric value or not.
		/// </summary>
		/// <param name="strValue"></param>
		/// <returns></returns>
		public static bool isNumeric(string strValue)
		{
			bool rslt = true ; 
			// An empty string returns true. Char.IsNumber also accepts Unicode numerals beyond
			// 0-9.
			for(int index = 0 ; index < strValue.Length ; index ++)
			{
				if ( ! Char.IsNumber( strValue[index] ) )
				{
					rslt = false ; 
					break ; 
				}
			}
			return rslt; 
		}
		/// <summary>
		/// Generates a product key using a ProductKeyInfo structure.
		/// </summary>
		/// <param name="objProdInfo"></param>
		/// <returns></returns>
		public static string genProductKey(ref ProductKeyInfo objProdInfo )
		{
			byte[] bytarr ;  
			string strFinal ; 
			string strRslt ; 
			strRslt = strFinal = "" ; 
			
			bytarr = KeyGen.getSourcebytArr(
				(int)objProdInfo.DistMode,
				objProdInfo.LicenseLimit,
				objProdInfo.ProductId,
				(int)objProdInfo.TrialPeriod) ; 
			
			bytarr = KeyGen.getRealProductKey(bytarr); 
			
			strFinal = KeyGen.getstrFromBytArr(bytarr); 
			// The 70 bits in 5-bit chunks give 14 characters. count starts at 1, so a dash follows
			// the 5th and 10th characters: "XXXXX-XXXXX-XXXX", with no trailing dash.
			for (int index = 0, count = 1 ; 
				index < strFinal.Length ; 
				index += INT_CHARMAP_CHUNKSIZE , 
				count ++ )
			{
				strRslt  += KeyGen.getChunkChar(
					binToInt(strFinal.Substring(
					index , 
					INT_CHARMAP_CHUNKSIZE))); 
				if ( (count % INT_CHARMAP_CHUNKSIZE) == 0 )
					strRslt += "-" ; //Dash for spliting
			}

			string strPrefix = objProdInfo.Prefix ;
			// All three branches prepend the prefix and a dash. Only the 10-character case also
			// alters the prefix.
			if (strPrefix.Length == KeyGen.INT_PREFIX_CHARS)
				strRslt = objProdInfo.Prefix + "-" + strRslt;
			else if (strPrefix.Length == KeyGen.INT_PREFIX_CHARS * 2) 
			{
				//here we divide the prefix into its parts 
				//each part 5 chars
				objProdInfo.Prefix = strPrefix.Substring(0, 
					KeyGen.INT_PREFIX_CHARS) + "-" + strPrefix.Substring(
					KeyGen.INT_PREFIX_CHARS, 
					KeyGen.INT_PREFIX_CHARS);
				strRslt = objProdInfo.Prefix + "-" + strRslt;
			}
			else
				strRslt = objProdInfo.Prefix + "-" + strRslt; 
			return strRslt;
		}
		/// <summary>
		/// Validates a product key .
		/// </summary>
		/// <param name="strProductKey"></param>
		public static void  validateKey(string strProductKey)
		{
			if (strProductKey == string.Empty )
				throw new ApplicationException("Empty product key."); 
			// Dashes are removed, so their placement is never checked.
			strProductKey = strProductKey.Replace("-" , "" ) ; 
			// Since the encoded part is always 14 characters, only keys built with a 5-character
			// prefix reach 19.
			if (strProductKey.Length != INT_PRODUCTKEY_SIZE  )
				throw new ApplicationException("Invalid product key size."); 

			// The prefix is not covered by either check below.
			strProductKey = strProductKey.Substring(INT_PREFIX_CHARS);
			
			string strRealProdKeyStr = getRealKeyString(strProductKey ) ; 
			strRealProdKeyStr = getstrFromBytArr(
				getRealProductKey(strToBinArr(strRealProdKeyStr))); 
			//Tests the prefix 110101 should always be 
			//in its place 
			//it also ensures that the decrypted
			//key belongs absoolutely to the prduct
			if (strRealProdKeyStr.Substring(2 , 6 ) != STR_SUFFIX ) 
				throw new ApplicationException("Invalid key suffix."); 
			//and the suffix 000 at its place .
			if (!strRealProdKeyStr.EndsWith("000")) 
				throw new ApplicationException("Invalid key suffix."); 
		}
		/// <summary>
		/// Generates key information object from product key string.
		/// </summary>
		/// <param name="strProductKey"></param>
		/// <returns></returns>
		public static ProductKeyInfo genProdKeyInfo(string strProductKey)
		{
			string strPrefix ;  
			// This throws ApplicationException for an invalid key before anything is parsed. The
			// key is then decoded a second time below.
			KeyGen.validateKey (strProductKey); 
			strProductKey = strProductKey.Replace("-" , "");
			strPrefix = strProductKey.Substring(0 , INT_PREFIX_CHARS) ;
			strProductKey = strProductKey.Substring(INT_PREFIX_CHARS); 

			
			string strRealKeyString = "" ; 

			strRealKeyString = getRealKeyString(strProductKey); 
			strRealKeyString = getstrFromBytArr(getRealProductKey(strToBinArr(strRealKeyString)));	
			return getProductKeyInfo(strPrefix , strRealKeyString);
		}
	}
}
