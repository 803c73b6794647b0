/*
 * Keeps the colors of an RTF color table in a list whose positions are the color indices, tied to
 * the RtfGroup that holds the table. After the group finishes parsing, OnGroupParseComplete fills
 * the list by walking the group's control words and text blocks. FindIndex then looks colors up.
 * For a new color it appends an entry both to the list and, as control words, to the group, so the
 * list and the group's children stay in step.
 */
using System;
using System.Collections.Generic;

namespace Melmeto.Data.DOM.Rtf
{
	public class RtfColorTable
	{
		/// <summary>
		/// Wraps a color so List.FindIndex can match on the packed ARGB value, alpha included,
		/// rather than on Color equality.
		/// </summary>
		internal class ColorMatch
		{
			private System.Drawing.Color m_c;
			public ColorMatch(System.Drawing.Color c)
			{
				m_c = c;
			}

			public bool Equals(System.Drawing.Color c)
			{
				return (c.ToArgb() == m_c.ToArgb());
			}
		}

		/// <summary>
		/// Weak so the table does not keep its group alive; the RtfGroup property yields null once
		/// the group is gone.
		/// </summary>
		private WeakReference m_group;

		private List<System.Drawing.Color> m_colColors = new List<System.Drawing.Color>();

		internal List<System.Drawing.Color> Colors { get { return m_colColors; } }

		public int Count
		{
			get { return Colors.Count; }
		}

		public System.Drawing.Color this[int idx]
		{
			get { return Colors[idx]; }
		}

		public RtfGroup RtfGroup
		{
			get { return m_group != null ? m_group.Target as RtfGroup : null; }
		}
		internal RtfColorTable(RtfGroup parentGroup)
		{
			m_group = new WeakReference(parentGroup);
		}

		/// <summary>
		/// Unsubscribes first so the list is filled only once per subscription.
		/// </summary>
		internal void OnGroupParseComplete(object sender, Melmeto.Common.MelmetoEventArgs args)
		{
			RtfGroup.OnGroupParseComplete -= new RtfGroup.GroupParseCompleteHandler(OnGroupParseComplete);
			InitColorCollection();
		}

		private void AddColoursFromGroup(RtfGroup theGroup)
		{
			// Transparent, with alpha 0, marks an entry that has no components yet.
			System.Drawing.Color currentColor = System.Drawing.Color.Transparent;

			foreach (var item in theGroup.Children)
			{
				var textBlock = item as RtfTextBlock;
				var ctrlWord = item as RtfControlWord;
				var child = item as RtfGroup;

				// Each text block closes one entry; a block with no red, green or blue before it
				// adds Transparent.
				if (textBlock != null)
				{
					Colors.Add(currentColor);
					currentColor = System.Drawing.Color.Transparent;
				}
				else if (ctrlWord != null)
					switch (ctrlWord.ControlWord.ToLower())
					{
						case "red":
							// While the color is still transparent the other two channels are
							// zeroed, so \red255\green0\blue0; builds (255,0,0) with alpha 255.
							currentColor = System.Drawing.Color.FromArgb(255, ctrlWord.Parms.Value, currentColor.A == 0 ? 0 : currentColor.G, currentColor.A == 0 ? 0 : currentColor.B);
							break;
						case "green":
							currentColor = System.Drawing.Color.FromArgb(255, currentColor.A == 0 ? 0 : currentColor.R, ctrlWord.Parms.Value, currentColor.A == 0 ? 0 : currentColor.B);
							break;
						case "blue":
							currentColor = System.Drawing.Color.FromArgb(255, currentColor.A == 0 ? 0 : currentColor.R, currentColor.A == 0 ? 0 : currentColor.G, ctrlWord.Parms.Value);
							break;
					}
				else if (child != null)
					AddColoursFromGroup(child);
			}
		}

		internal void InitColorCollection()
		{
			AddColoursFromGroup(RtfGroup);

			// Add a transparent entry if no colors were found.
			if (Count == 0)
			{
				Colors.Add(System.Drawing.Color.Transparent);
				// The ';' keeps the group's children in step with the list, so index 0 exists.
				RtfGroup.Children.Add(new RtfTextBlock(";", RtfGroup));
			}
		}

		public int FindIndex(System.Drawing.Color clr)
		{
			var colorFinder = new ColorMatch(clr);

			// Linear search by ARGB value, so a named color and an equal FromArgb color share one
			// index.
			int idx = Colors.FindIndex(colorFinder.Equals);
			if (idx == -1)
			{
				Colors.Add(clr);
				idx = Colors.Count - 1;
				// Color.Transparent gets only the ';', which the parser reads back as Transparent.
				if (System.Drawing.Color.Transparent.Equals(clr) == false)
				{
					RtfGroup.Children.Add(new RtfControlWord("red", clr.R, RtfGroup));
					RtfGroup.Children.Add(new RtfControlWord("green", clr.G, RtfGroup));
					RtfGroup.Children.Add(new RtfControlWord("blue", clr.B, RtfGroup));
				}
				RtfGroup.Children.Add(new RtfTextBlock(";", RtfGroup));
			}
			return idx;
		}
	}
}
