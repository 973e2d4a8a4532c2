// Stand-in for the host CRM's command bars (Act.UI.Core): menu bars and toolbars made of
// controls found by URN, and the delegate and flags of registered commands.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Act.UI.Core
{
    public delegate void CommandHandler(string urn);

    public enum RegisterType { Query }

    public class CommandBarControl
    {
        public enum ItemDisplayStyle { PictureOnly }

        /// <summary>Counts every change of any command bar, so the window knows when to redraw.</summary>
        internal static int Version;

        internal readonly List<CommandBarControl> SubItems = new List<CommandBarControl>();

        public CommandBarControl(string text, string urn)
        {
            Text = text;
            Urn = urn;
        }

        public string Text { get; }
        public string Urn { get; }
        public string ToolTip { get; protected set; }

        public void AddSubItem(CommandBarControl item)
        {
            lock (SubItems) SubItems.Add(item);
            Version++;
        }

        public void RemoveSubItem(CommandBarControl item)
        {
            lock (SubItems) SubItems.Remove(item);
            Version++;
        }

        /// <summary>This control or the first of its sub-items, at any depth, with the URN.</summary>
        internal CommandBarControl Find(string urn)
        {
            if (Urn == urn) return this;
            lock (SubItems) return SubItems.Select(s => s.Find(urn)).FirstOrDefault(c => c != null);
        }
    }

    public class CommandBarButton : CommandBarControl
    {
        public CommandBarButton(string text, string toolTip, string category, string urn, Icon icon, ItemDisplayStyle style, bool enabled)
            : base(text, urn)
        {
            ToolTip = toolTip;
            Icon = icon;
        }

        public CommandBarButton(string text, string toolTip, string category, string urn, Image largeImage, Image smallImage, ItemDisplayStyle style, bool enabled)
            : base(text, urn)
        {
            ToolTip = toolTip;
            LargeImage = largeImage;
            SmallImage = smallImage;
        }

        public Icon Icon { get; set; }
        public Image LargeImage { get; set; }
        public Image SmallImage { get; set; }
    }

    public class CommandBarControlCollection
    {
        internal readonly List<CommandBarControl> Controls = new List<CommandBarControl>();

        /// <summary>The control with the URN, sub-items included, else null.</summary>
        public CommandBarControl this[string urn]
        {
            get { lock (Controls) return Controls.Select(c => c.Find(urn)).FirstOrDefault(c => c != null); }
        }

        public void Add(CommandBarControl control)
        {
            lock (Controls) Controls.Add(control);
            CommandBarControl.Version++;
        }

        public void Remove(CommandBarControl control)
        {
            lock (Controls) Controls.Remove(control);
            CommandBarControl.Version++;
        }
    }

    public class CommandBar
    {
        public CommandBar(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public CommandBarControlCollection ControlCollection { get; } = new CommandBarControlCollection();
    }

    public class CommandBarCollection
    {
        private readonly Dictionary<string, CommandBar> bars = new Dictionary<string, CommandBar>();

        /// <summary>The command bar with the name, else null.</summary>
        public CommandBar this[string name]
        {
            get
            {
                CommandBar bar;
                return bars.TryGetValue(name, out bar) ? bar : null;
            }
        }

        internal CommandBar Add(string name)
        {
            return bars[name] = new CommandBar(name);
        }
    }

    public class Explorer
    {
        public CommandBarCollection CommandBarCollection { get; } = new CommandBarCollection();
    }
}
