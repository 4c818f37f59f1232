/*
 * Helpers shared by the minion tests. Verify takes the id of a painted minion and asserts its
 * registration, page element, editing state and data, then recurses into each child and checks the
 * child's Parent link. NewTestData renames a MinionData root and its direct children in place,
 * from the given ids or from Formulas.NewId, and returns the same object.
 */
using System;
using System.Collections.Generic;
using System.Serialization;
using System.Testing;
using MinionsEdit.Classes;
using Minions.Classes;
using jQueryApi;
using Sytenex.Classes;

namespace MinionsEdit.Tests
{
    public static class MinionEditVerifier
    {
        /// <summary>
        /// Recursion means every child must also pass the MiCanvasEdit type check, not only the
        /// root.
        /// </summary>
        public static void Verify(string id)
        {
            var me1 = (MinionEdit)Minion.GetMinionById(id);
            var de1 = jQuery.Select("#" + id);
            Assert.IsTrue(me1 != null, String.Format("{0} is in the AllMinions list", id));
            Assert.IsTrue(me1 is MiCanvasEdit, String.Format("{0} Type is {1}", id, typeof(MiCanvasEdit).FullName));
            Assert.IsTrue(de1.Length > 0, String.Format("{0} is in the dom", id));
            Assert.IsTrue(me1.Element.Is(":visible"), String.Format("{0} is visible", id));
            // The element's "Gig" data value must be the same object as the registered minion.
            Assert.IsTrue(de1.GetDataValue("Gig") == me1, String.Format("{0} is in the element data", id));
            Assert.IsTrue(me1.HostElement != null, String.Format("{0} has a host element", id));
            Assert.IsTrue(me1.TheCanvas != null, String.Format("{0} has canvas data", id));
            Assert.IsTrue(me1.TopMinion != null, String.Format("{0} has a top minion", id));
            Assert.IsTrue(me1.Editing, String.Format("{0} is flagged as Editing", id));
            Assert.IsTrue(me1.Data != null, String.Format("{0} has Data", id));
            Assert.IsTrue(me1.LiveData.id == id, String.Format("{0} Data has the correct id", id));
            Assert.IsTrue(me1.Children != null, String.Format("{0} Children is a dictionary", id));
            // Children and data must agree on being empty: a painted child needs a data entry, and
            // no children means no data entries.
            Assert.IsTrue(me1.Children.Count > 0 ? me1.Data.minions.Count > 0 : me1.Data.minions.Count == 0, String.Format("{0} is in the dom", id));
            if (me1.Children.Count > 0)
            {
                foreach (var pair in me1.Children)
                {
                    var me2 = (MinionEdit)pair.Value;
                    Verify(me2.Id);
                    Assert.IsTrue(me2.Parent != null && me2.Parent == me1, String.Format("{0} Parent is correct", me2.Id));
                }
            }
        }

        /// <summary>
        /// ids[0] names the root and ids[1] onward the direct children in key order. Children past
        /// the end of ids get Formulas.NewId, ids with no matching child are ignored, and
        /// grandchildren are untouched. With three children and ids of length 2, the first child
        /// takes ids[1] and the other two get new ids.
        /// </summary>
        public static MinionData NewTestData(MinionData md, string[] ids)
        {
            var len = ids.Length;
            var inc = 1;
            var keys = md.minions.Keys;
            var renamed = new Dictionary<string, MinionData>();
            md.id = len > 0 ? ids[0] : Formulas.NewId;
            foreach (var pair in md.minions)
            {
                // Only ids given for children are checked, not ids[0]. The pattern allows zero
                // characters, so an empty id passes; a space, as in "t5 b", throws.
                if (inc < len && !new RegularExpression(@"^[a-z0-9_]*$", "gi").Test(ids[inc]))
                    throw new Exception(String.Format("ID = [{0}]. Ids can contain letters, numbers, and underscore only.", ids[inc]));

                var keyOld = pair.Key;
                var keyNew = inc >= len ? Formulas.NewId : ids[inc];
                // The entry is keyed under its new id; a repeated id leaves only the last child
                // given that id.
                renamed[keyNew] = md.minions[keyOld];
                // Changes the child's own id, so its key and its data id match.
                renamed[keyNew].id = keyNew;
                inc++;
            }
            // Old keys are removed only after the loop, and the renamed entries are put back after
            // that, so no entry is overwritten or deleted when a new id equals an old key.
            foreach (var key in keys)
            {
                Type.DeleteField(md.minions, key);
            }
            foreach (var pair in renamed)
            {
                md.minions[pair.Key] = pair.Value;
            }
            return md;
        }
    }
}
