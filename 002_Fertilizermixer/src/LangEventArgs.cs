/*
 * Event data that carries the short code of a newly chosen language.
 */
using System;

namespace Fertilizer_mixer
{
	public class LangEventArgs : EventArgs
	{
		public string Lng { get; set; }

		public LangEventArgs(string lng)
		{
			Lng = lng;
		}
	}
}
