/*
 * Holds one Windows Forms control and a link to the next entry, forming a singly linked chain.
 */
namespace Velvotra.Controls
{
	internal class Binding
	{
		public  System.Windows.Forms.Control	Control	;
		
		public  Binding							Next	;
	
		public Binding( System.Windows.Forms.Control control )
		{
			Control = control;
		}

	}
}
