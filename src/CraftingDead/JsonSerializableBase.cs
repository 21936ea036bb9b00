/*
 * Base for data objects written to disk as JSON through Unity's JsonUtility: subclasses implement
 * Save and can call SaveToJson and LoadFromJson. Only subclasses can set binnary and
 * compressionMethod.
 */
using SolvoTix;
using System;
using System.IO;
using UnityEngine;

namespace CraftingDead
{
    public abstract class JsonSerializableBase
    {
        public bool binnary { get; protected set; }
        public CompressionMethod compressionMethod { get; protected set; }

        protected static T LoadFromJson<T>(string pFilePath) where T : JsonSerializableBase
        {
            try
            {
                using (StreamReader reader = File.OpenText(pFilePath))
                {
                    return JsonUtility.FromJson<T>(reader.ReadToEnd());
                }
            }
            catch (Exception ex)
            {
                // Logs the message, then rethrows so the caller still sees the failure.
                CDebug.LogError(ex.Message);
                throw;
            }
        }

        protected void SaveToJson(string pFilePath)
        {
            // File.CreateText overwrites any existing file.
            using (StreamWriter writer = File.CreateText(pFilePath))
            {
                writer.Write(JsonUtility.ToJson(this, false));
            }
        }

        public abstract void Save(string pFilePath);
    }
}
