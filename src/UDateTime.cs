using System;
using System.Globalization;
using UnityEngine;

namespace LANNOLIX.Build
{
	/// Serializable wrapper that lets Unity store a DateTime as a string,
	/// for use in e.g. [Reorderable] lists.
	[Serializable]
	public class UDateTime : ISerializationCallbackReceiver
	{
	    [HideInInspector]
	    public DateTime dateTime;

	    [HideInInspector][SerializeField]
	    private string _dateTime;

	    public static implicit operator DateTime(UDateTime udt)
	    {
	        return udt.dateTime;
	    }

	    public static implicit operator UDateTime(DateTime dt)
	    {
	        return new UDateTime { dateTime = dt };
	    }

	    /// <summary>
	    /// Failed parse leaves dateTime at DateTime.MinValue.
	    /// </summary>
	    public void OnAfterDeserialize()
	    {
	        DateTime.TryParse(_dateTime, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out dateTime);
	    }

	    public void OnBeforeSerialize()
	    {
	        // Round-trip format in the invariant culture, so the string reads back the same under any
	        // locale, with its ticks and kind.
	        _dateTime = dateTime.ToString("o", CultureInfo.InvariantCulture);
	    }

		/// <summary>
		/// Format is yyyyMMdd_HHmm, e.g. 5 March 2021 09:07 gives "20210305_0907"; seconds are
		/// dropped and years under 1000 are not padded.
		/// </summary>
		public string ToS3String() {
			DateTime d = this.dateTime;
			string dstr = ((d.Day < 10) ? "0" : "") + d.Day.ToString();
			string mstr = ((d.Month < 10) ? "0" : "") + d.Month.ToString();
			string ystr = d.Year.ToString();
			string result = ystr + mstr + dstr;

			TimeSpan ts = d.TimeOfDay;

			string hourstr = ((ts.Hours < 10) ? "0" : "") + ts.Hours.ToString();
			string minstr = ((ts.Minutes < 10) ? "0" : "") + ts.Minutes.ToString();

			result += "_" + hourstr + minstr;

			return result;
		}
	}
}
