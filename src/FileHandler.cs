/*
 * Saves and loads a list of DataFromFirebase records as a BinaryFormatter stream at a given path,
 * normally linkData under Unity's persistent data folder. Loading goes through GameDataBinder,
 * which throws for any serialized type outside a fixed set. Any exception while deserializing
 * yields an empty list instead.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using System.IO;
public static class FileHandler
{
    public static string linkData = Application.persistentDataPath+"/gameInfo.dat";

    /// <summary>
    /// Resolves each type name read from the stream and throws SerializationException for types
    /// IsAllowed rejects, which ends Deserialize with that exception.
    /// </summary>
    private sealed class GameDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Assembly.Load(assemblyName).GetType(typeName);
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException("Type not allowed: " + typeName);
            }
            return type;
        }

        /// <summary>
        /// Recursive check that accepts arrays by element type, primitives, enums, string, decimal,
        /// DateTime, anything in DataFromFirebase's assembly, and System.Collections.Generic
        /// generics whose type arguments all pass; e.g. Dictionary&lt;string, int[]&gt; passes,
        /// List&lt;object&gt; fails.
        /// </summary>
        private static bool IsAllowed(Type type)
        {
            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime))
            {
                return true;
            }
            if (type.Assembly == typeof(DataFromFirebase).Assembly)
            {
                return true;
            }
            if (type.IsGenericType && type.Namespace == "System.Collections.Generic")
            {
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowed(argument))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// A missing file returns a new empty list, and so does any exception thrown by Deserialize.
    /// </summary>
    public static List<DataFromFirebase> GetData(string link)
    {
        List<DataFromFirebase> gameData = new List<DataFromFirebase>();
        if (File.Exists(link))
        {

            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new GameDataBinder();
            FileStream file = File.Open(link, FileMode.Open);
            try
            {
                gameData = (List<DataFromFirebase>)bf.Deserialize(file);
            }
            catch
            {
                // Swallowing the exception here, including a rejected type from the binder, lets
                // execution reach Close below.
                gameData = new List<DataFromFirebase>();
            }


            file.Close();
        }

        return gameData;
    }

    public static void SaveData(string link, List<DataFromFirebase> gameData)
    {
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create truncates an existing file, so the whole previous save is replaced.
        FileStream file = File.Create(link);
        bf.Serialize(file, gameData);
        file.Close();
    }
}
