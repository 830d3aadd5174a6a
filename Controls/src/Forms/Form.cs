/*
 * A Windows Forms form that exposes a per-instance Context dictionary, a ContextContainer created
 * without a parent, so its lookups never fall back elsewhere.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;

namespace Velvotra.Forms
{
    public class Form : System.Windows.Forms.Form
    {
        #region Properties

        public IDictionary Context
        {
            get { return _context; }
        }

        #endregion

        #region Fields

        private ContextContainer _context = new ContextContainer();

        #endregion
    }
}
