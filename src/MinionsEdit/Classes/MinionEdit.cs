using Minions.Classes;

namespace MinionsEdit.Classes
{
    /// <summary>
    /// A minion in edit mode; its children are edit minions too.
    /// </summary>
    public class MinionEdit : Minion
    {
        public override bool Editing
        {
            get { return true; }
        }

        protected override Minion NewMinion()
        {
            return new MinionEdit();
        }
    }
}
