// Stand-in for Unity's LayerMask: a 32-bit layer mask plus a working layer-name table (no project settings).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private const int LayerCount = 32;

        // Layer 8 is the first one Unity leaves to the game.
        private const int FirstUserLayer = 8;

        private static readonly string[] namesByLayer = CreateBuiltInLayers();
        private static readonly Dictionary<string, int> layersByName = CreateNameIndex();
        private static readonly object tableLock = new object();

        private int mask;

        public int value
        {
            get => mask;
            set => mask = value;
        }

        public static implicit operator int(LayerMask layerMask)
        {
            return layerMask.mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask layerMask;
            layerMask.mask = intVal;
            return layerMask;
        }

        private static string[] CreateBuiltInLayers()
        {
            string[] names = new string[LayerCount];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }

        private static Dictionary<string, int> CreateNameIndex()
        {
            Dictionary<string, int> index = new Dictionary<string, int>();
            for (int layer = 0; layer < LayerCount; layer++)
            {
                if (namesByLayer[layer] != null)
                {
                    index[namesByLayer[layer]] = layer;
                }
            }
            return index;
        }

        // Index of the named layer. A name not seen before is given the next free layer from 8 up and keeps it;
        // -1 for null/empty names or when all 24 game layers are taken.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            lock (tableLock)
            {
                if (layersByName.TryGetValue(layerName, out int layer))
                {
                    return layer;
                }
                for (int candidate = FirstUserLayer; candidate < LayerCount; candidate++)
                {
                    if (namesByLayer[candidate] == null)
                    {
                        namesByLayer[candidate] = layerName;
                        layersByName[layerName] = candidate;
                        return candidate;
                    }
                }
                return -1;
            }
        }

        // Name of the layer, or "" for an unnamed or out-of-range layer.
        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= LayerCount)
            {
                return "";
            }
            lock (tableLock)
            {
                return namesByLayer[layer] ?? "";
            }
        }

        // Mask with the bit of every named layer set (names are registered like NameToLayer does).
        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null)
            {
                throw new ArgumentNullException(nameof(layerNames));
            }
            int result = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    result |= 1 << layer;
                }
            }
            return result;
        }
    }
}
