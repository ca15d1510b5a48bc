/*
 * Encrypts and decrypts byte arrays with Rijndael in CBC mode with PKCS7 padding, a 256-bit key
 * and a 256-bit block, deriving both key and IV from a password and salt by PBKDF2. Because the
 * derivation is deterministic, Decrypt rebuilds the exact key and IV that Encrypt used, as long as
 * it gets the same password and salt.
 */
using System.Security.Cryptography;
using System.Text;
using CalbeTia;

namespace CalbeTia.Security
{
	// 暗号化管理クラス
	public class Cryptography
	{
		// 暗号化（戻り値はバイナリ）
		public static byte[] Encrypt(byte[] bytes, string password, string salt)
		{
			RijndaelManaged rm = new RijndaelManaged();
			rm.Padding = PaddingMode.PKCS7;
			rm.Mode = CipherMode.CBC;

			rm.KeySize = 256;
			rm.BlockSize = 256;

			byte[] key;
			byte[] iv;
			GenerateKeyFromPassword(password, salt, rm.KeySize, rm.BlockSize, out key, out iv);

			rm.Key = key;
			rm.IV = iv;

			byte[] encrypted;
			using (ICryptoTransform ict = rm.CreateEncryptor(key, iv))
			{
				encrypted = ict.TransformFinalBlock(bytes, 0, bytes.Length);
			}

			return encrypted;
		}

		// 復号（戻り値はバイナリ）
		public static byte[] Decrypt(byte[] bytes, string password, string salt)
		{
            byte[] decrypted;

			RijndaelManaged rm = new RijndaelManaged();
			rm.Padding = PaddingMode.PKCS7;
			rm.Mode = CipherMode.CBC;

			rm.KeySize = 256;
			rm.BlockSize = 256;

			byte[] key;
			byte[] iv;
			GenerateKeyFromPassword(password, salt, rm.KeySize, rm.BlockSize, out key, out iv);

			rm.Key = key;
			rm.IV = iv;

			// A wrong password or salt, or altered data, usually shows up here as a padding
			// CryptographicException; it is logged and the method returns null instead of
			// throwing.
			using (ICryptoTransform ict = rm.CreateDecryptor())
			{
                try
                {
                    decrypted = ict.TransformFinalBlock(bytes, 0, bytes.Length);
                }
                catch(CryptographicException e)
                {
					DebugUtil.Log("fail decrypt " + e, string.Empty);
                    decrypted = null;
                }
            }

			return decrypted;
		}

		// パスワードから鍵とIVを生成
		private static void GenerateKeyFromPassword(string password, string salt, int keySize, int blockSize,
			out byte[] key, out byte[] iv)
		{
			byte[] saltBytes = Encoding.UTF8.GetBytes(salt);
			Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(password, saltBytes);

			// Key and IV come from one derivation stream: the first 32 bytes form the key and the
			// next 32 the IV, so this order must be the same for both directions.
			key = deriveBytes.GetBytes(keySize / 8);
			iv = deriveBytes.GetBytes(blockSize / 8);
		}


	}
}
