/*
 * Holds a second flat set of JSON-mapped properties. CARI_KOD, the Kayit/Duzeltme properties and
 * the Yedek properties are shared with ARPsPrimInfo, so those keys carry the same types in both.
 * Each property is marked NullValueHandling.Ignore, so only non-null values are written and JSON
 * nulls leave the property untouched on read. All behavior comes from Newtonsoft.Json; the class
 * only declares the shape.
 */
using Newtonsoft.Json;
using System;

namespace NetOpenX.Rest.Client.Model.NetOpenX
{
	public class ARPsSuppInfo
	{
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public Meta Meta { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Name { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string CARI_KOD { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public Nullable<DateTime> KayitTarihi { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string KayitYapanKul { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public Nullable<DateTime> DuzeltmeTarihi { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string DuzeltmeYapanKul { get; set; }

		/// <summary>
		/// Kull1N through Kull8N are Nullable&lt;double&gt; and pair by number with the string
		/// properties Kull1S through Kull8S below. Each of the sixteen is serialized on its own, so
		/// setting one does not emit the others.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public Nullable<double> Kull1N { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public Nullable<double> Kull2N { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public Nullable<double> Kull3N { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public Nullable<double> Kull4N { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public Nullable<double> Kull5N { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public Nullable<double> Kull6N { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public Nullable<double> Kull7N { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public Nullable<double> Kull8N { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Kull1S { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Kull2S { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Kull3S { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Kull4S { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Kull5S { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Kull6S { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Kull7S { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Kull8S { get; set; }

		/// <summary>
		/// SALES_VOLUME and PRIM are Nullable&lt;double&gt;, so 0 is written as a real value while
		/// null drops the key.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public Nullable<double> SALES_VOLUME { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public Nullable<double> PRIM { get; set; }

		/// <summary>
		/// CIRO_TARIHI is a string, unlike KayitTarihi and DuzeltmeTarihi, so it is carried as raw
		/// text with no date parsing or formatting by the serializer.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string CIRO_TARIHI { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string ESKI_YENI { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string S_Yedek1 { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string S_Yedek2 { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public Nullable<double> F_Yedek1 { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public Nullable<double> F_Yedek2 { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string C_Yedek1 { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string C_Yedek2 { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public Nullable<int> B_Yedek1 { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public Nullable<int> I_Yedek1 { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public Nullable<int> L_Yedek1 { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string ODEKOD { get; set; }

		/// <summary>
		/// Because TcKimlikNo is a string, its text, including any leading zeros, is kept exactly
		/// as sent.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string TcKimlikNo { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string CARIALIAS { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string CariEIrsAlias { get; set; }

		/// <summary>
		/// DOVIZ_CEVRIM is the only Nullable&lt;int&gt; here besides B_Yedek1, I_Yedek1 and
		/// L_Yedek1, so it accepts whole numbers only.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public Nullable<int> DOVIZ_CEVRIM { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string EIrsSablonKod { get; set; }

		/// <summary>
		/// Muhasebat is the last key. A property added after it needs the same attribute to keep
		/// the omit-when-null behavior that all the others share.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Muhasebat { get; set; }

  }
}
