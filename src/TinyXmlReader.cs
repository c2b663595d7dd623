/*
 * Forward-only tag scanner. Each Read moves to the next '<...>' pair and sets tagName and
 * isOpeningTag; for opening tags it sets content to the trimmed text before the next '<'.
 * Attributes stay in tagName, and "<b/>" reads as an opening tag named "b/".
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

public class TinyXmlReader 
{
		private int idx;
		private string xmlString = string.Empty;

		public string tagName = string.Empty;
		public string content = string.Empty;
		public bool isOpeningTag;

		public TinyXmlReader(string newXmlString)
		{
				xmlString = newXmlString;
		}

		public bool Read()
		{
				idx = xmlString.IndexOf("<", idx);
				if (idx == -1) return false;

				idx++;

				int tagClosingBracketIdx = xmlString.IndexOf(">", idx);
				if (tagClosingBracketIdx == -1) return false;

				tagName = xmlString.Substring(idx, tagClosingBracketIdx - idx);
				idx = tagClosingBracketIdx;

				if (tagName.StartsWith("/"))
				{
						isOpeningTag = false;	
						tagName = tagName.Remove(0, 1);
				}
				else
				{
						isOpeningTag = true;
				}

				if (isOpeningTag)
				{
						int nextOpeningTagIdx = xmlString.IndexOf("<", idx);
						if (nextOpeningTagIdx == -1)return false;

						content = xmlString.Substring(idx + 1, nextOpeningTagIdx - idx - 1);
						content = content.Trim();
				}
				return true;
		}

		/// <summary>
		/// Returns false at the closing tag named endingTag or at the end of input, so a loop can
		/// read one element's children.
		/// </summary>
		public bool Read(string endingTag)
		{
				bool isRead = Read();
				if (tagName == endingTag && !isOpeningTag)
				{
						isRead = false;
				}
				return isRead;
		}
}
