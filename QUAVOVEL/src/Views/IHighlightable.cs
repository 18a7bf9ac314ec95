/*
 * Views with settable actions for highlighting and removing highlight.
 */
using System;

namespace QUAVOVEL.Views
{
	public interface IHighlightable
	{
		Action Highlight { get; set; }

		Action Dehighlight { get; set; }
	}
}
