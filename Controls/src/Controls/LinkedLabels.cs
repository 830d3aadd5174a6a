using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Velvotra.Controls
{
	/// <summary>
	/// Отображение ярлыка, содержащего имя компонента, на форме.
	/// </summary>
	[ProvideProperty("LinkedLabel", typeof(Control))]
	public class LinkedLabels : System.ComponentModel.Component,IExtenderProvider, ISupportInitialize
	{
		/// <summary>
		/// Maps each extended control to its caption label, so a control has at most one linked
		/// label.
		/// </summary>
		private Dictionary<Control,Label> dict=new Dictionary<Control, Label>();
	
		#region Members

		/// <summary>
		/// Получение значения ярлыка (надписи, связанной с другим компонентом)
		/// </summary>
		/// <returns></returns>
		[Category("LinkedLabel")]
		public Label GetLinkedLabel(Control control)
		{
			// A control that was never linked gives null rather than throwing.
			if (dict.ContainsKey(control))
			{
				return dict[control];
			}
			return null;
		}

		/// <summary>
		/// Установка связанной надписи
		/// </summary>
		/// <param name="control"></param>
		/// <param name="label"></param>
		[Category("LinkedLabel")]
		public void SetLinkedLabel(Control control, Label label)
		{
			// Passing a null label unlinks the control; unlinking a control that has no entry does
			// nothing.
			if (label==null)
			{
				dict.Remove(control);
				return;
			}
			// Relinking replaces the old label, because Add would throw on a duplicate key.
			if (dict.ContainsKey(control))
			{
				dict[control]=label;
				return;
			}
			dict.Add(control,label);
		}
		#endregion Members

		#region IExtenderProvider Members

		/// <summary>
		/// Возможно ли расширение компонента (всех кроме Label)
		/// </summary>
		/// <param name="extendee">Компонент-расширитель</param>
		/// <returns>Возможно ли расширение компонента поставщиком расширения</returns>
		public bool CanExtend(object extendee)
		{
			// Labels are excluded, so a caption can never get a caption of its own.
			return extendee is Control && !(extendee is Label);
		}

		#endregion

		#region ISupportInitialize Members

		/// <summary>
		/// Занимается инициализацией компонента перед показом на форме (форма на этот момент ещё неизвестна)
		/// </summary>
		public void BeginInit()
		{

		}

		/// <summary>
		/// Занимается инициализацией компонента после подключения его к форме
		/// </summary>
		public void EndInit()
		{
			
		}

		#endregion
	}
}
