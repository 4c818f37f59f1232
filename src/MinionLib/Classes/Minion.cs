using System;
using System.Collections.Generic;
using jQueryApi;
using Sytenex.Classes;
using ThemeChain;

namespace Minions.Classes
{
    /// <summary>
    /// A page element painted from MinionData, registered by id, with a child minion for each
    /// entry of its data's minions.
    /// </summary>
    public class Minion
    {
        /// <summary>Every painted minion by id.</summary>
        public static Dictionary<string, Minion> All = new Dictionary<string, Minion>();
        public MinionData Data;
        public jQueryObject Element;
        public jQueryObject HostElement;
        public MiCanvas TheCanvas;
        public Minion TopMinion;
        public Minion Parent;
        public Dictionary<string, Minion> Children = new Dictionary<string, Minion>();

        public static int Count
        {
            get { return All.Count; }
        }

        public string Id
        {
            get { return Data.id; }
        }

        public virtual bool Editing
        {
            get { return false; }
        }

        /// <summary>The data with the element's current place and size written back into it.</summary>
        public MinionData LiveData
        {
            get
            {
                Data.pos = Element.Position();
                Data.dim = new Dictionary("width", Element.GetWidth(), "height", Element.GetHeight());
                return Data;
            }
        }

        public static Minion GetMinionById(string id)
        {
            return Script.Value(All[id], null);
        }

        public Minion SetData(MinionData data)
        {
            Data = data;
            if (Data.minions == null)
                Data.minions = new Dictionary<string, MinionData>();
            return this;
        }

        /// <summary>
        /// Builds the element from the data on the host (the page's #PageGigs unless set),
        /// registers the minion, and paints its children inside it.
        /// </summary>
        public virtual Minion Paint()
        {
            if (HostElement == null)
                HostElement = jQuery.Select("#PageGigs");
            if (TopMinion == null)
                TopMinion = this;
            Element = jQuery.FromHtml(Data.html)
                .Attribute("id", Data.id)
                .AddClass(Data.classNames)
                .CSS(Data.css)
                .CSS(new Dictionary(
                    "position", "absolute",
                    "top", Data.pos["top"] + ThemeBase.StdUnits,
                    "left", Data.pos["left"] + ThemeBase.StdUnits,
                    "width", Data.dim["width"] + ThemeBase.StdUnits,
                    "height", Data.dim["height"] + ThemeBase.StdUnits))
                .Data("Gig", this)
                .AppendTo(HostElement);
            All[Id] = this;
            if (Parent != null)
                Parent.Children[Id] = this;
            foreach (var pair in Data.minions)
            {
                var child = NewMinion();
                child.Parent = this;
                child.TopMinion = TopMinion;
                child.TheCanvas = TheCanvas;
                child.HostElement = Element;
                child.SetData(pair.Value).Paint();
            }
            return this;
        }

        /// <summary>A new minion of this one's own kind, for a child.</summary>
        protected virtual Minion NewMinion()
        {
            return new Minion();
        }

        /// <summary>Takes the minion and its descendants off the page, then paints it again from its data.</summary>
        public void RePaint(Evo evo)
        {
            DeleteMinion(false);
            Paint();
        }

        /// <summary>
        /// Removes the minion, its children first, from the page, the registry and its parent's
        /// children; with deleteData, also its entry in the parent's data.
        /// </summary>
        public void DeleteMinion(bool deleteData)
        {
            foreach (var pair in Children)
                pair.Value.DeleteMinion(false);
            Element.Remove();
            Type.DeleteField(All, Id);
            if (Parent == null)
                return;
            Type.DeleteField(Parent.Children, Id);
            if (deleteData)
                Type.DeleteField(Parent.Data.minions, Id);
        }
    }
}
