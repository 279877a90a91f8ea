/*
 * Base for settings stored as XML files under Application.dataPath. Load returns the deserialized
 * file, or a Default-filled instance when the file is missing or fails to read, and on a version
 * mismatch calls the subclass Update and stamps the current client version. Save overwrites the
 * file with the current object.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public abstract class Settings
{
    public int Version;

    /// <summary>
    /// Runs on every construction, including deserialization and DefaultSettings, so
    /// GameManager.Instance must already exist; a Version read from the file then replaces this
    /// value.
    /// </summary>
    public Settings()
    {
        Version = GameManager.Instance.ClientVersion;
    }

    public abstract string FileName { get;}

    protected virtual void Save<T>() where T : Settings, new()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (FileStream stream = new FileStream(Path.Combine(Application.dataPath, FileName), FileMode.Create))
        {
            serializer.Serialize(stream, this);
            stream.Close();
        }
    }

    protected static T Load<T>(string fileName) where T : Settings, new()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        T settings = null;

        string location = Path.Combine(Application.dataPath, fileName);
        if (File.Exists(location))
        {
            using (FileStream stream = new FileStream(location, FileMode.Open))
            {
                try
                {
                    // An exception thrown here or inside Update lands in the catch, which returns
                    // defaults without writing the file.
                    settings = (T)serializer.Deserialize(stream);
                    if (settings.Version != GameManager.Instance.ClientVersion)
                    {
                        Debug.Log(string.Format("{0} file is on a different version as code, updating", fileName));
                        settings.Update();
                        settings.Version = GameManager.Instance.ClientVersion;
                    }
                }
                catch (System.Exception e)
                {
                    Debug.Log(string.Format("{0} file corrupted, recreating file\n{1}", fileName, e.ToString()));
                    return DefaultSettings<T>();
                }
                finally
                {
                    stream.Close();
                }
                return settings;
            }
        }

        Debug.Log(string.Format("{0} file not found, creating file", fileName));
        return DefaultSettings<T>();
    }

    protected abstract void Update();
    public abstract void Default();

    /// <summary>
    /// Creates an instance with new T() and fills it through the subclass Default override.
    /// </summary>
    public static T DefaultSettings<T>() where T : Settings, new()
    {
        T settings = new T();
        settings.Default();
        return settings;
    }
}
