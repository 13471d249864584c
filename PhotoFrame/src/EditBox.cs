/*
 * A component that owns three panels, each created at the origin with size 100×100 by
 * InitializeComponent. The container constructor registers it so the container disposes it, and
 * Dispose releases the components collection when set.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace PhotoFrame
{
	public class EditBox : Component
	{
		private IContainer components;

		private Panel panelUP;
		private Panel panelEdit;
		private Panel panelDOWN;
		
		public EditBox()
		{
			InitializeComponent();
		}

		public EditBox(IContainer container)
		{
			container.Add(this);

			InitializeComponent();
		}

		/// <summary> 
		/// Wyczyść wszystkie używane zasoby.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Kod wygenerowany przez Projektanta składników 

		private void InitializeComponent()
		{
			this.panelUP = new Panel();
			this.panelEdit = new Panel();
			this.panelDOWN = new Panel();

			this.panelUP.Location = new System.Drawing.Point(0, 0);
			this.panelUP.Name = "panelUP";
			this.panelUP.Size = new System.Drawing.Size(100, 100);

			this.panelEdit.Location = new System.Drawing.Point(0, 0);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(100, 100);

			this.panelDOWN.Location = new System.Drawing.Point(0, 0);
			this.panelDOWN.Name = "panelDOWN";
			this.panelDOWN.Size = new System.Drawing.Size(100, 100);
		}
		#endregion
	}
}
