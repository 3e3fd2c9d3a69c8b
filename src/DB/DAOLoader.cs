/*
 * Builds DAO instances from the encrypted data files in the streaming assets folder, and converts
 * a DAO to encrypted save bytes and back. Static data is always loaded first. A new game then
 * layers the shipped dynamic file on top, while a loaded game layers the decrypted save text
 * instead. Saves contain only tables not marked read-only.
 */
using System;
using UnityEngine;

namespace DB
{
	public class DAOLoader
	{
		public const string encrypt_password = "ENCRYPTION_PASSWORD_PLACEHOLDER";

        private static string GetStaticData()
        {

            // When the file manager singleton exists it reads the raw file. Only when it is
            // missing does the code reach the File.ReadAllText line, because the else covers just
            // the warning and both inner branches return.
            if (ManagerSingleton<MelroTia.SavedataSystem.Internal.FileManagerBase>.get != null)
            {
                string contentdecrypt;
                if (ManagerSingleton<MelroTia.SavedataSystem.Internal.FileManagerBase>.get.ReadFileWithoutEncrypt(MelroTia.SavedataSystem.FileManager.StreamingAssetsPath + "/data/static_data.tsv", out contentdecrypt))
                {
                    return EncDec.DecryptString(contentdecrypt, encrypt_password, false);
                }
                else
                {
                    // A failed read yields empty text, which DAO.Load accepts without loading
                    // anything.
                    return string.Empty;
                }
            }
            else
                UnityEngine.Debug.LogWarning("FileManager cannot be loaded because it has not been initialized");
            return EncDec.DecryptString(System.IO.File.ReadAllText(MelroTia.SavedataSystem.FileManager.StreamingAssetsPath + "/data/static_data.tsv"), encrypt_password, false);
        }

        /// <summary>
        /// Same read path as GetStaticData, applied to the file holding the starting player data.
        /// </summary>
        private static string GetDynamicData()
        {
            if (ManagerSingleton<MelroTia.SavedataSystem.Internal.FileManagerBase>.get != null)
            {
                string contentdecrypt;
                if (ManagerSingleton<MelroTia.SavedataSystem.Internal.FileManagerBase>.get.ReadFileWithoutEncrypt(MelroTia.SavedataSystem.FileManager.StreamingAssetsPath + "/data/dynamic_data.tsv", out contentdecrypt))
                {
                    return EncDec.DecryptString(contentdecrypt, encrypt_password, false);
                }
                else
                {
                    return string.Empty;
                }
            }
            else
                UnityEngine.Debug.LogWarning("FileManager cannot be loaded because it has not been initialized");
            return EncDec.DecryptString(System.IO.File.ReadAllText(MelroTia.SavedataSystem.FileManager.StreamingAssetsPath + "/data/dynamic_data.tsv"), encrypt_password, false);
        }


        public static DAO CreateNewDB()
        {
            DAO db = new DAO();
            //cargamos los datos
            string data_content = GetStaticData();
            // Static tables are loaded first; the second Load adds the dynamic blocks to the same
            // DAO without clearing it.
            db.Load(data_content);
            string data_content_d = GetDynamicData(); ;
            db.Load(data_content_d);
            return db;
        }
        public static DAO LoadDBFromString(string data)
        {
            DAO db = new DAO();
            string data_content = GetStaticData();
            db.Load(data_content);

            // The save text takes the place of the shipped dynamic file, so any table with no
            // block in the save has no rows.
            db.Load(data);

            return db;
        }
        public static string SaveDBToString(DAO dao)
        {
            return dao.FormatData(true); //solo guarda los datos acutalizables en runtime
        }

        public static byte[] SaveDB(DAO dao)
        {
	        return EncDec.Encrypt(SaveDBToString(dao), encrypt_password);
        }

        public static DAO LoadDB(byte[] data)
        {
            try
            {
                string txtData = EncDec.Decrypt(data, encrypt_password);
                // Writes the whole decrypted save text to the log before parsing it.
                Debug.Log("DAO LOADED:\n" + txtData);
                DAO dao = LoadDBFromString(txtData);
                return dao;
            }
            catch (Exception e)
            {
                //hemos tenido un problema
                Debug.LogError(e.Message);
                Debug.LogError(e.StackTrace);
            }

            return null;
        }
        void test()
        {
        }

    }
}
