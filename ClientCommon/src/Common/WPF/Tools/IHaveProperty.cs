/*
 * Names an object, lists its properties and adds new ones.
 */
using System.Collections.Generic;

namespace Velvotra.Common.WPF.Tools
{
	public interface IHaveProperty
	{
		IEnumerable<BaseProperty> GetPropertyList();

		string GetName();
		
		void AddProperty(params string[] args);
	}
}
