// Stand-in for Unity's device, sound and serialization members (the engine is not rebuilt). The host
// sets the mouse button and the internet reachability; AudioSource is the sound device and prints.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static int targetFrameRate = 30;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string persistentDataPath
        {
            get { return Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData); }
        }
    }

    public static class Screen
    {
        public static int width = 333;
        public static int height = 592;
    }

    public static class Input
    {
        public static bool mouseHeld;

        public static bool GetMouseButton(int button) { return mouseHeld; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("sound: " + clip.name);
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    // Unity's rules on Newtonsoft.Json: fields only (public or [SerializeField], base classes'
    // private ones too, no [NonSerialized]), every object written as an object.
    public static class JsonUtility
    {
        class Resolver : DefaultContractResolver
        {
            protected override JsonContract CreateContract(Type type)
            {
                if (!typeof(ISerializationCallbackReceiver).IsAssignableFrom(type))
                {
                    return base.CreateContract(type);
                }
                var contract = CreateObjectContract(type);
                contract.OnSerializingCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                contract.OnDeserializedCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                return contract;
            }

            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var fields = new List<MemberInfo>();
                for (var t = type; t != null; t = t.BaseType)
                {
                    fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute))));
                }
                return fields;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializerSettings sSettings = new JsonSerializerSettings
        {
            ContractResolver = new Resolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, sSettings); }
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, sSettings); }
    }
}
