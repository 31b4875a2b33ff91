// Stand-in for ACadSharp's tables: only the members that ACadLib and this stand-in call.
// See README.md.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ACadSharp.Entities;

namespace ACadSharp.Tables
{
    /// <summary>
    /// Entries get their name once, at construction, and tables look them up by that name in any
    /// case; new layers take colour index 7.
    /// </summary>
    public abstract class TableEntry
    {
        public string Name { get; }

        protected TableEntry(string name)
        {
            Name = name;
        }
    }

    // Entries keyed by name, case-insensitively; adding a name twice throws.
    public class Table<T> : KeyedCollection<string, T> where T : TableEntry
    {
        public Table() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        protected override string GetKeyForItem(T item)
        {
            return item.Name;
        }
    }

    public class Layer : TableEntry
    {
        public Color Color { get; set; } = new Color(7);

        public Layer(string name) : base(name)
        {
        }
    }

    public class TextStyle : TableEntry
    {
        public double Height { get; set; }
        public double LastHeight { get; set; }
        public string Filename { get; set; } = "";
        public string BigFontFilename { get; set; } = "";

        public TextStyle(string name) : base(name)
        {
        }
    }

    public class BlockRecord : TableEntry
    {
        public List<Entity> Entities { get; } = new List<Entity>();

        public BlockRecord(string name) : base(name)
        {
        }
    }
}
