/*
 * Serializes FileData to JSON, encrypts it with the saved key, clears the slot's directory and
 * writes the encrypted text.
 */
using System.IO;
using DistanceMobileCore.Exceptions;
using DistanceMobileCore.Lib;
using DistanceMobileCore.Types;

namespace DistanceMobileCore
{
    public static class SaveManager
    {
        public static void SaveFileData(int index, string title, FileData data)
        {
            try
            {
                var res = JsonLib.Serialize(data, false);
                var path = FileManager.GetSlotPath(index, title);
                var encrypted = CryptoManager.GetInstance().EncryptBySavedKey(res);
                FileManager.DeleteFiles(Path.GetDirectoryName(path));
                FileManager.WriteFile(path, encrypted);
            }
            catch
            {
                // Any exception from serializing, encrypting, deleting or writing is replaced by
                // this one, and the original cause is not kept.
                throw new NPFailToWriteException();
            }
        }
    }
}
