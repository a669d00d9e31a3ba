/*
 * Unprotects Windows DPAPI data through CryptUnprotectData in Crypt32. Decrypt copies the
 * encrypted bytes to unmanaged memory and calls the API with the local-machine flag, no entropy
 * and no prompt. It then copies the output back and reads it as UTF-16 text. Every failure path
 * yields an empty string, and exceptions are also reported through ReportLogHelper. Both unmanaged
 * blocks are freed before it returns.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DalnoRen.An.Client.WinApp.Helpers
{
    internal class CryptProtect
    {
        #region ネイティブメソッド
        [DllImport("Crypt32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool CryptUnprotectData(
            ref DATA_BLOB pDataIn,
            string szDataDescr,
            ref DATA_BLOB pOptionalEntropy,
            IntPtr pvReserved,
            ref CRYPTPROTECT_PROMPTSTRUCT pPromptStruct,
            int dwFlags,
            ref DATA_BLOB pDataOut
            );

        #endregion

        #region 構造体定義

        /// <summary>
        /// Mirrors the native blob: the byte count first, then the pointer, in that order for
        /// sequential marshalling.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct DATA_BLOB
        {
            public int cbData;
            public IntPtr pbData;
        }

        /// <summary>
        /// Passed zeroed, so the call gets no prompt information.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct CRYPTPROTECT_PROMPTSTRUCT
        {
            public int cbSize;
            public int dwPromptFlags;
            public IntPtr hwndApp;
            public string szPrompt;
        }
        #endregion

        /// <summary>
        /// 文字列を復号化する
        /// </summary>
        /// <param name="password">暗号化されたデータ</param>
        /// <returns>復号化された文字列</returns>
        public static string Decrypt(byte[] password)
        {
            DATA_BLOB encBlob = new DATA_BLOB();
            DATA_BLOB entBlob = new DATA_BLOB();
            DATA_BLOB cryptBlob = new DATA_BLOB();
            CRYPTPROTECT_PROMPTSTRUCT pInfo = new CRYPTPROTECT_PROMPTSTRUCT();

            try
            {
                int nEncLength = password.Length;

                // Empty input returns at once without calling the API; a null array throws here
                // and ends in the catch as an empty string.
                if (nEncLength == 0)
                {
                    return string.Empty;
                }

                // パスワードとエントロピーのセットアップ
                string aEnt = string.Empty;

                // 暗号化された文字列のセットアップ
                encBlob.cbData = nEncLength;
                // The native call needs the bytes in unmanaged memory, so they are copied into a
                // block of exactly their length.
                encBlob.pbData = Marshal.AllocHGlobal(nEncLength);
                Marshal.Copy(password, 0, encBlob.pbData, nEncLength);

                // 復号化
                if (CryptUnprotectData(ref encBlob, aEnt, ref entBlob, NullPtr, ref pInfo, CRYPTPROTECT_LOCAL_MACHINE, ref cryptBlob))
                {
                    // 復号化された文字列のコピー
                    byte[] decRawBytes = new byte[cryptBlob.cbData];
                    // cbData of the output blob gives the plaintext length, so the copy takes
                    // exactly that many bytes.
                    Marshal.Copy(cryptBlob.pbData, decRawBytes, 0, cryptBlob.cbData);

                    return Encoding.Unicode.GetString(decRawBytes);
                }

                // Reached when CryptUnprotectData reports failure; unlike the catch below, this
                // path logs nothing.
                return string.Empty;

            }
            catch (Exception ex)
            {
                ReportLogHelper.Execute("E","CryptProtect","Decrypt",ex.Message);
                return string.Empty;
            }
            finally
            {
                // Both blocks are released on every path: the input copy and the API's output.
                Marshal.FreeHGlobal(encBlob.pbData);
                Marshal.FreeHGlobal(cryptBlob.pbData);
            }
        }

        //暗号化、複合化時のオプション
        private const int CRYPTPROTECT_LOCAL_MACHINE = 0x04;
        private static IntPtr NullPtr = IntPtr.Zero;
    }
}
