/*
 * Defines a flat, settable data shape that Newtonsoft.Json maps to and from a JSON object, one
 * property per key, with no behavior of its own. Every property carries JsonProperty with
 * NullValueHandling.Ignore. On writing, a null property is dropped from the output; on reading, a
 * JSON null is skipped and the property keeps its current value. Value types are wrapped in
 * Nullable so an absent key and a zero stay distinct. The implicit parameterless constructor and
 * public setters let the serializer create an instance and fill it key by key.
 */
using Newtonsoft.Json;
using System;

namespace NetOpenX.Rest.Client.Model.NetOpenX
{
	/// <summary>
	/// No attribute gives a PropertyName, so under the default contract resolver each JSON key is
	/// the property name exactly as written, mixed casing included (Sube_Kodu next to
	/// ISLETME_KODU). Newtonsoft falls back to a case-insensitive match when reading, but it writes
	/// the names verbatim.
	/// </summary>
	public class ARPsPrimInfo
	{
		/// <summary>
		/// The attribute only decides whether the Meta key itself appears; how a non-null Meta is
		/// written follows that type's own declarations.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public Meta Meta { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string Name { get; set; }

		/// <summary>
		/// With Nullable&lt;int&gt;, a fresh instance writes no key here at all, whereas a plain
		/// int would always write 0.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public Nullable<int> Sube_Kodu { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public Nullable<int> ISLETME_KODU { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string CARI_KOD { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string CARI_TEL { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string CARI_IL { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string ULKE_KODU { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string CARI_ISIM { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string CARI_TIP { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string Grup_Kodu { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string RAPOR_KODU1 { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string Rapor_Kodu2 { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string RAPOR_KODU3 { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string RAPOR_KODU4 { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string RAPOR_KODU5 { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string CARI_ADRES { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string CARI_ILCE { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string VERGI_DAIRESI { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string VERGI_NUMARASI { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string FAX { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string POSTAKODU { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public Nullable<int> DETAY_KODU { get; set; }

		/// <summary>
		/// The amounts from here on are Nullable&lt;double&gt;, so a JSON integer such as 5 reads
		/// as 5.0, and a decimal figure like 0.1 is held as the nearest binary floating-point
		/// value.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public Nullable<double> NAKLIYE_KATSAYISI { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public Nullable<double> RISK_SINIRI { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public Nullable<double> TEMINATI { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public Nullable<double> CARISK { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public Nullable<double> CCRISK { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public Nullable<double> SARISK { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public Nullable<double> SCRISK { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public Nullable<double> CM_BORCT { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public Nullable<double> CM_ALACT { get; set; }

		/// <summary>
		/// The serializer's date parsing turns a JSON date string into this
		/// Nullable&lt;DateTime&gt;; the offset or kind written back depends on the serializer
		/// settings in use, not on anything declared here.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public Nullable<DateTime> CM_RAP_TARIH { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string KOSULKODU { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public Nullable<double> ISKONTO_ORANI { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public Nullable<int> VADE_GUNU { get; set; }

		/// <summary>
		/// Unlike the double amounts around it, this is Nullable&lt;int&gt; and holds whole numbers
		/// only.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public Nullable<int> LISTE_FIATI { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string ACIK1 { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string ACIK2 { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string ACIK3 { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string M_KOD { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public Nullable<int> DOVIZ_TIPI { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public Nullable<int> DOVIZ_TURU { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string HESAPTUTMASEKLI { get; set; }

		/// <summary>
		/// This and similar single-value fields are strings rather than bool, so whatever text
		/// arrives is kept as is with no true/false conversion.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string DOVIZLIMI { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string Update_Kodu { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string Plasiyer_Kodu { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public Nullable<int> LOKALDEPO { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string EMAIL { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string WEB { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string KURFARKIBORC { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string KURFARKIALAC { get; set; }

		/// <summary>
		/// In the Yedek group, S_ and C_ are strings, F_ are doubles, and B_, I_ and L_ are ints;
		/// ARPsSuppInfo declares the same names with the same types.
		/// </summary>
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
public string FIYATGRUBU { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string KayitYapanKul { get; set; }

		/// <summary>
		/// KayitTarihi and DuzeltmeTarihi are nullable dates, while the ...Kul properties next to
		/// them are strings; all four also exist in ARPsSuppInfo.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public Nullable<DateTime> KayitTarihi { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string DuzeltmeYapanKul { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public Nullable<DateTime> DuzeltmeTarihi { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public Nullable<int> ODEMETIPI { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string OnayTipi { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public Nullable<int> OnayNum { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string MUSTERIBAZIKDV { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public Nullable<double> AGIRLIK_ISK { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string CARI_TEL2 { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string CARI_TEL3 { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string FAX2 { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string GSM1 { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string GSM2 { get; set; }

		/// <summary>
		/// As with every property here, a null value omits the key entirely, so an outgoing payload
		/// cannot carry an explicit JSON null for this key.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
public string GEKAPHESAPLANMASIN { get; set; }
    }
}
