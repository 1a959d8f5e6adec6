// Stand-in for FMOD Studio and its Unity integration: keeps event instances, parameters and playback state; renders no sound.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FMOD.Studio
{
    public enum PLAYBACK_STATE
    {
        PLAYING,
        SUSTAINING,
        STOPPED,
        STARTING,
        STOPPING
    }

    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE
    }

    internal sealed class EventState
    {
        public string path;
        public PLAYBACK_STATE state = PLAYBACK_STATE.STOPPED;
        public bool released;
        public bool cueTriggered;
        public Vector3 position;
        public Transform attachedTo;
        public Vector3 offset;
        public bool rotateOffset;
        public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
    }

    // A handle: copies share the event, as FMOD's handles do.
    public struct EventInstance
    {
        private EventState handle;

        internal EventInstance(string path)
        {
            handle = new EventState { path = path };
        }

        private EventState Live => handle != null && !handle.released ? handle : null;

        public string Path => handle?.path;

        public bool CueTriggered => handle != null && handle.cueTriggered;

        public Vector3 Position
        {
            get
            {
                EventState s = handle;
                if (s == null)
                {
                    return Vector3.zero;
                }
                if (s.attachedTo != null)
                {
                    Vector3 offset = s.rotateOffset ? s.attachedTo.rotation * s.offset : s.offset;
                    s.position = s.attachedTo.position + offset;
                }
                return s.position;
            }
        }

        public bool isValid()
        {
            return Live != null;
        }

        public void start()
        {
            if (Live != null)
            {
                handle.state = PLAYBACK_STATE.PLAYING;
                handle.cueTriggered = false;
            }
        }

        public void stop(STOP_MODE mode)
        {
            if (Live != null)
            {
                handle.state = PLAYBACK_STATE.STOPPED;
            }
        }

        public void triggerCue()
        {
            if (Live != null && handle.state == PLAYBACK_STATE.PLAYING)
            {
                handle.cueTriggered = true;
            }
        }

        public void release()
        {
            if (handle != null)
            {
                handle.released = true;
                handle.state = PLAYBACK_STATE.STOPPED;
            }
        }

        public void clearHandle()
        {
            handle = null;
        }

        public void getPlaybackState(ref PLAYBACK_STATE state)
        {
            state = Live != null ? handle.state : PLAYBACK_STATE.STOPPED;
        }

        public void setParameterValue(string name, float value)
        {
            if (Live != null)
            {
                handle.parameters[name] = value;
            }
        }

        public void getParameterValue(string name, out float value)
        {
            value = 0f;
            if (Live != null)
            {
                handle.parameters.TryGetValue(name, out value);
            }
        }

        internal void Attach(Transform transform, Vector3 offset, bool rotateOffset)
        {
            if (Live != null)
            {
                handle.attachedTo = transform;
                handle.offset = offset;
                handle.rotateOffset = rotateOffset;
            }
        }
    }

    public struct VCA
    {
        private sealed class Level
        {
            public float volume = 1f;
        }

        private static readonly Dictionary<string, Level> levels = new Dictionary<string, Level>();
        private Level level;

        internal VCA(string path)
        {
            if (!levels.TryGetValue(path, out level))
            {
                level = new Level();
                levels[path] = level;
            }
        }

        public bool isValid()
        {
            return level != null;
        }

        public void setVolume(float volume)
        {
            if (level != null)
            {
                level.volume = volume;
            }
        }

        public void getVolume(out float volume)
        {
            volume = level != null ? level.volume : 0f;
        }
    }
}

namespace FMODUnity
{
    using FMOD.Studio;

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class EventRefAttribute : Attribute
    {
    }

    public sealed class PlayedOneShot
    {
        public string path;
        public Vector3 position;
        public GameObject attachedTo;
        public string parameterName;
        public float parameterValue;
        public float time;
    }

    public static class RuntimeManager
    {
        private const int KeptOneShots = 1024;

        public static readonly List<PlayedOneShot> PlayedOneShots = new List<PlayedOneShot>();

        public static EventInstance CreateInstance(string path)
        {
            return new EventInstance(path);
        }

        public static void PlayOneShot(string path)
        {
            PlayOneShot(path, Vector3.zero);
        }

        public static void PlayOneShot(string path, Vector3 position)
        {
            Record(path, position, null, null, 0f);
        }

        public static void PlayOneShot(string path, string parameterName, float parameterValue, Vector3 position)
        {
            Record(path, position, null, parameterName, parameterValue);
        }

        public static void PlayOneShotAttached(string path, GameObject gameObject)
        {
            Record(path, gameObject.transform.position, gameObject, null, 0f);
        }

        public static void PlayOneShotSafe(string path, Vector3 position)
        {
            if (!string.IsNullOrEmpty(path))
            {
                PlayOneShot(path, position);
            }
        }

        public static void PlayOneShotSafe(string path, Vector3 position, string parameterName, float parameterValue = 1f)
        {
            if (!string.IsNullOrEmpty(path))
            {
                PlayOneShot(path, parameterName, parameterValue, position);
            }
        }

        public static void PlayOneShotAttachedSafe(string path, GameObject gameObject)
        {
            if (!string.IsNullOrEmpty(path) && gameObject != null)
            {
                PlayOneShotAttached(path, gameObject);
            }
        }

        public static void AttachInstanceToGameObject(EventInstance instance, Transform transform, Vector3 offset, bool rotateOffset)
        {
            instance.Attach(transform, offset, rotateOffset);
        }

        public static VCA GetVCA(string path)
        {
            return new VCA(path);
        }

        private static void Record(string path, Vector3 position, GameObject attachedTo, string parameterName, float parameterValue)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            if (PlayedOneShots.Count >= KeptOneShots)
            {
                PlayedOneShots.RemoveAt(0);
            }
            PlayedOneShots.Add(new PlayedOneShot
            {
                path = path,
                position = position,
                attachedTo = attachedTo,
                parameterName = parameterName,
                parameterValue = parameterValue,
                time = Time.time
            });
        }
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        [EventRef]
        public string Event = "";

        [NonSerialized]
        public EventInstance instance;

        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public void Play()
        {
            if (string.IsNullOrEmpty(Event))
            {
                return;
            }
            if (!instance.isValid())
            {
                instance = RuntimeManager.CreateInstance(Event);
                RuntimeManager.AttachInstanceToGameObject(instance, transform, Vector3.zero, false);
            }
            foreach (KeyValuePair<string, float> parameter in parameters)
            {
                instance.setParameterValue(parameter.Key, parameter.Value);
            }
            instance.start();
        }

        public void Stop()
        {
            if (instance.isValid())
            {
                instance.stop(STOP_MODE.ALLOWFADEOUT);
                instance.release();
                instance.clearHandle();
            }
        }

        public bool IsPlaying()
        {
            PLAYBACK_STATE state = PLAYBACK_STATE.STOPPED;
            instance.getPlaybackState(ref state);
            return state != PLAYBACK_STATE.STOPPED;
        }

        public void SetParameter(string name, float value)
        {
            parameters[name] = value;
            instance.setParameterValue(name, value);
        }

        public float GetParameter(string name)
        {
            parameters.TryGetValue(name, out float value);
            return value;
        }

        private void OnDestroy()
        {
            Stop();
        }
    }
}
