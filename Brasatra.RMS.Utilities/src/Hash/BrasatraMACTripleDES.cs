/*
 * Computes an 8-byte MAC of a string with TripleDES encryption. It uses the default CBC mode, a
 * zero IV, a fixed 16-byte key and zero padding. It returns the last ciphertext block, which in
 * CBC depends on every input block. The input bytes come from the platform's default encoding.
 */
using System.Security.Cryptography;
using System.Text;

namespace Brasatra.RMS.Utilities.Hash;
	
public static  class BrasatraMACTripleDES
{
	/// <summary>
	/// Computes a hash of the provided string value using the "BrasatraMACTripleDES" algorithm
	/// </summary>
	/// <param name="inputString">The string to be hashed</param>
	/// <returns>A byte array containing the hash value</returns>
	public static byte[] CalcHash(string inputString)
	{
		using (TripleDES tripleDes = TripleDES.Create())
		{
			tripleDes.IV = new byte[8];
			tripleDes.Key = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 };
			tripleDes.Padding = PaddingMode.Zeros;
			using (var transform = tripleDes.CreateEncryptor())
			{
				byte[] encData = Encoding.Default.GetBytes(inputString);
				// An empty input is padded to one zero block, as zero padding does for MACs.
				if (encData.Length == 0) encData = new byte[8];
				// A 10-byte input is zero-padded to 16 bytes and encrypted as two blocks.
				encData = transform.TransformFinalBlock(encData, 0, encData.Length);
				byte[] result = new byte[8];
				// Only the final 8 bytes are kept, so for that 16-byte ciphertext this is the
				// second block.
				Array.Copy(encData, encData.Length - 8, result, 0, 8);
				return result;
			}
		}
	}
}
