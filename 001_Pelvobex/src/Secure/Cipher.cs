/*
 * Encrypts and decrypts ASCII text with Triple DES, producing and accepting Base64, and computes a
 * keyed HMAC-SHA1 hash of text. The constructor normalizes the two input strings in place and then
 * derives the cipher key once from both of them. Each Encrypt or Decrypt call derives the IV again
 * from the second string and pushes the data through a CryptoStream. ArgumentException,
 * NotSupportedException and, in Decrypt, FormatException are rewrapped as VerifyException, and the
 * provider lives until Dispose releases it.
 */
namespace Pelvobex.Secure
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>Provides functionality of encryption and decryption of texts</summary>
    public sealed class Cipher : IDisposable
    {
        /// <summary>Initializes a new instance of the <see cref="Cipher"/> class.</summary>
        /// <param name="values">The values are : value[0] = EncryptSalt  and  value[1] = Ivy Key.</param>
        /// <exception cref="ArgumentNullException">
        /// The "values" parameter is null.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The "values" parameter is not valid.
        /// </exception>
        public Cipher(string[] values)
        {
            if (values == null) { throw new ArgumentNullException("values"); }

            // Arrays with fewer than two elements are rejected; elements past index 1 are ignored.
            if (values.Length < 2) { throw new ArgumentOutOfRangeException("values"); }

            PelvobexBase.ValidateString("values[0]", values[0]);
            PelvobexBase.ValidateString("values[1]", values[1]);

            // The caller's array itself is stored, so AdjustValues rewrites the caller's elements,
            // and values[0] passed to GetKey below is the adjusted salt.
            _values = values;
            this.AdjustValues();

            // The provider must exist before GetKey runs, because GetKey calls GenerateKey on it
            // to learn the key length; AdjustValues must already have run because GetKey splits
            // _values[1] on its space.
            _crytoService = new TripleDESCryptoServiceProvider();
            _crytoService.Key = this.GetKey(values[0]);
        }

        /// <summary>Initializes a new instance of the <see cref="Cipher"/> class.</summary>
        /// <param name="salt">The encrypt salt.</param>
        /// <param name="ivy">The ivy key.</param>
        public Cipher(string salt, string ivy)
            : this(new string[] { salt, ivy })
        {
        }

        /* Public Static methods */
        /// <summary>Creates the hash.</summary>
        /// <param name="text">The info to be hashed.</param>
        /// <returns>a string value.</returns>
        public static string CreateHash(string text)
        {
            // Null or empty input yields null rather than a hash.
            string result = null;
            if (!string.IsNullOrEmpty(text))
            {
                using (var hmacsha1 = new HMACSHA1(Encoding.ASCII.GetBytes(__seed)))
                {
                    byte[] hasBytes = Encoding.ASCII.GetBytes(text);
                    hmacsha1.ComputeHash(hasBytes);
                    // An HMAC-SHA1 hash is 20 bytes, so the result is always a 28-character Base64
                    // string.
                    result = Convert.ToBase64String(hmacsha1.Hash);
                }
            }

            return result;
        }

        /* Public methods */

        /// <summary>Decrypts the specified text.</summary>
        /// <param name="text">The info to be decrypted.</param>
        /// <returns>a string value.</returns>
        /// <exception cref="VerifyException">The text is not decrypted.</exception>
        public string Decrypt(string text)
        {
            try
            {
                // A string that is not valid Base64 throws FormatException here; padding errors
                // from the transform surface as CryptographicException, which is not caught and
                // propagates unchanged.
                byte[] decrytedByte = this.Transform(false, Convert.FromBase64String(text));
                return Encoding.ASCII.GetString(decrytedByte);
            }
            catch (ArgumentException ae)
            {
                throw new VerifyException(Properties.Resources.DecryptError, ae);
            }
            catch (NotSupportedException ne)
            {
                throw new VerifyException(Properties.Resources.DecryptError, ne);
            }
            catch (FormatException fe)
            {
                throw new VerifyException(Properties.Resources.DecryptError, fe);
            }
        }

        /// <summary>Encrypts the specified text.</summary>
        /// <param name="text">The text.</param>
        /// <returns>The encrypted text.</returns>
        /// <exception cref="VerifyException">The text is not encrypted.</exception>
        public string Encrypt(string text)
        {
            try
            {
                // Encoding.ASCII turns any non-ASCII character into '?', so such text does not
                // round-trip.
                byte[] encryptedByte = this.Transform(true, Encoding.ASCII.GetBytes(text));
                return Convert.ToBase64String(encryptedByte);
            }
            catch (ArgumentException ae)
            {
                throw new VerifyException(Properties.Resources.EncyptError, ae);
            }
            catch (NotSupportedException ne)
            {
                throw new VerifyException(Properties.Resources.EncyptError, ne);
            }
        }

        /// <summary>Adjusts the values.</summary>
        private void AdjustValues()
        {
            int ivyLength;
            string adjustedValue;

            // This guarantees that the salt holds a backslash, which GetKey uses to pick the part
            // of the salt after it.
            if (_values[0].IndexOf("\\") == -1)
            {
                _values[0] = "\\" + _values[0];
            }

            ivyLength = _values[1].IndexOf(" ");

            // The text is rebuilt when its first space comes before index 4, which includes having
            // no space (-1), or when it is shorter than 8 characters.
            if (ivyLength < 4 || _values[1].Length < 8)
            {
                adjustedValue = _values[1].Replace(" ", string.Empty);

                // The text doubles until it reaches 8 characters, e.g. "abc" becomes "abcabc" and
                // then "abcabcabcabc". This loops forever on an empty string, so it relies on the
                // non-space content being non-empty.
                while (adjustedValue.Length < 8)
                {
                    adjustedValue = PelvobexBase.Format("{0}{0}", adjustedValue);
                }

                // This splits after the fourth character, e.g. "abcabcabcabc" becomes "abca
                // bcabcabc", so the first token has exactly 4 characters.
                _values[1] = PelvobexBase.Format("{0} {1}", adjustedValue.Substring(0, 4), adjustedValue.Substring(4));
            }
        }

        /// <summary>Transforms the specified data.</summary>
        /// <param name="encrypt">if set to <c>true</c> in encrypt mode.</param>
        /// <param name="data">The data.</param>
        /// <returns>The transformed byte array.</returns>
        private byte[] Transform(bool encrypt, byte[] data)
        {
            // The IV is reset from _values[1] on every call, so both directions use the same IV
            // and equal plaintexts give equal ciphertexts.
            _crytoService.IV = this.GetIvy();
            byte[] result = null;

            using (var stream = new MemoryStream())
            {
                ICryptoTransform transform = null;

                if (encrypt)
                {
                    transform = _crytoService.CreateEncryptor();
                }
                else
                {
                    transform = _crytoService.CreateDecryptor();
                }

                var cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Write);
                cryptoStream.Write(data, 0, data.Length);
                // FlushFinalBlock writes the last, padded block; without it the final partial
                // block would be missing from the stream.
                cryptoStream.FlushFinalBlock();

                // Read the transformed data
                stream.Position = 0;
                // The whole MemoryStream is copied back from position 0 into a buffer of its exact
                // length.
                result = new byte[stream.Length];
                stream.Read(result, 0, (int)stream.Length);
            }

            return result;
        }

        /// <summary>Gets the key.</summary>
        /// <param name="salt">The salt.</param>
        /// <returns>The key bytes.</returns>
        private byte[] GetKey(string salt)
        {
            // Double spaces are collapsed before splitting. keySalt[1] must have at least 3
            // characters or Substring throws.
            string[] keySalt = _values[1].Replace("  ", " ").Split(' ');
            var sb = new StringBuilder();
            sb.Append(keySalt[1].Substring(0, 3));
            sb.Append(Path.GetFileName(salt));

            // A marker chosen by length modulo 4 is appended; e.g. a 9-character builder gives 9 %
            // 4 = 1 and gets "@".
            int mod = sb.Length % 4;
            switch (mod)
            {
                case 0: sb.Append("!"); break;
                case 1: sb.Append("@"); break;
                case 2: sb.Append("*"); break;
                case 3: sb.Append("#"); break;
            }

            // GenerateKey is called only to read the provider's key length (24 bytes at the
            // default 192-bit size); the constructor then overwrites the random key.
            _crytoService.GenerateKey();
            int diff = _crytoService.Key.Length - sb.Length;

            if (diff < 0)
            {
                // Removal starts at index Key.Length - 1, which leaves exactly Key.Length
                // characters in the builder.
                sb.Remove(_crytoService.Key.Length - 1, sb.Length - _crytoService.Key.Length);
            }
            else
            {
                // With spare room, salt text after its first backslash fills it; e.g. a
                // 10-character builder with salt "\pepper" has diff 14 and appends all of
                // "pepper".
                int term1 = salt.IndexOf("\\");

                if (term1 >= 0 && salt.Length > (term1 + 1 + diff))
                {
                    sb.Append(salt.Substring(term1 + 1, diff));
                }
                else if (term1 >= 0 && salt.Length <= (term1 + 1 + diff))
                {
                    sb.Append(salt.Substring(term1 + 1));
                }
                else if (salt.Length > diff)
                {
                    sb.Append(salt.Substring(0, diff));
                }
                else
                {
                    sb.Append(salt);
                }
            }

            // The key is padded with '#' up to the exact key length so that the ASCII bytes match
            // the required size.
            for (int i = sb.Length; i < _crytoService.Key.Length; i++)
            {
                sb.Append("#");
            }

            return Encoding.ASCII.GetBytes(sb.ToString());
        }

        /// <summary>Gets the ivy.</summary>
        /// <returns>The initialization vector bytes.</returns>
        private byte[] GetIvy()
        {
            // The IV is "#", then the reversed last 4 characters of the first token, then the
            // first 3 characters of the second token, then the rest of the first token. For "abca
            // bcabcabc" that gives "#acbabca", 8 characters.
            var sb = new StringBuilder("#");
            string val = _values[1];
            string[] keySalt = val.Split(' ');
            string reversedIvy = Reverse(keySalt[0].Substring(keySalt[0].Length - 4));
            sb.Append(reversedIvy);
            sb.Append(keySalt[1].Substring(0, 3));
            sb.Append(keySalt[0].Substring(0, keySalt[0].Length - 4));

            // GenerateIV is called only to read the IV length, 8 bytes for Triple DES.
            _crytoService.GenerateIV();

            int diff = _crytoService.IV.Length;
            // A longer string is truncated to the IV length.
            if (sb.Length > diff)
            {
                return Encoding.ASCII.GetBytes(sb.ToString().Substring(0, diff));
            }
            else if (sb.Length == diff)
            {
                return Encoding.ASCII.GetBytes(sb.ToString());
            }
            else
            {
                for (int i = 0; i < diff; i++)
                {
                    sb.Append("@");
                }

                return Encoding.ASCII.GetBytes(sb.ToString());
            }
        }

        /// <summary>Reverses the specified source.</summary>
        /// <param name="source">The source.</param>
        /// <returns>A string value.</returns>
        private static string Reverse(string source)
        {
            // The string is reversed one UTF-16 char at a time.
            char[] charArray = source.ToCharArray();
            var sb = new StringBuilder(source.Length);
            for (int i = charArray.Length - 1; i >= 0; i--) { sb.Append(charArray[i]); }

            return sb.ToString();
        }

        /* ********* CLEAN UP CODE ********* */
        /// <summary>Helper Dispose method.</summary>
        /// <param name="disposing">Indicates if it is being disposed.</param>
        private void Dispose(bool disposing)
        {
            // Only the managed provider is released; the class has no unmanaged state of its own.
            if (disposing) { if (_crytoService != null) { _crytoService.Dispose(); } }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private string[] _values;
        private TripleDESCryptoServiceProvider _crytoService;
        private static string __seed = "HMAC_SEED_PLACEHOLDER";
    }
}
