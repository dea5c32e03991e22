// Plain stand-in for Unity's LayerMask (engine not on any registry): members the game calls only.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;

namespace UnityEngine
{
    [Serializable, DataContract, TypeConverter(typeof(LayerMaskConverter))]
    public struct LayerMask
    {
        // Unity's built-in layers, then the project's own, on the numbers GlobalConstants hard-codes.
        private static readonly string[] names = NewTable();
        private static string[] NewTable()
        {
            string[] t = new string[32];
            t[0] = "Default"; t[1] = "TransparentFX"; t[2] = "Ignore Raycast"; t[4] = "Water"; t[5] = "UI";
            t[8] = "enemy"; t[9] = "clickable"; t[10] = "defender"; t[11] = "ground"; t[12] = "PopupManager";
            t[16] = "hero"; t[19] = "clickable2";
            return t;
        }

        [DataMember(Name = "value")] private int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return Array.IndexOf(names, layerName);
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer > 31) return "";
            return names[layer] ?? "";
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new ArgumentNullException(nameof(layerNames));
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }

    // Lets a JSON data file give a LayerMask field as a plain number (or {"value": n}).
    internal sealed class LayerMaskConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext c, Type t) => t == typeof(long) || t == typeof(int);
        public override object ConvertFrom(ITypeDescriptorContext c, CultureInfo culture, object v) =>
            (LayerMask)Convert.ToInt32(v, CultureInfo.InvariantCulture);
        public override bool CanConvertTo(ITypeDescriptorContext c, Type t) => false;
    }
}
