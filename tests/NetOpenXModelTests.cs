/*
 * Checks with xUnit tests that NetOpenX record models serialize through Json.NET and read back
 * unchanged. Unset fields are left out, while empty strings and zeros are kept. JSON nulls are
 * ignored when populating an existing record, and enum members keep fixed numeric values.
 */
using NetOpenX.Rest.Client.Model.NetOpenX;
using NetOpenX.Rest.Model.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using Xunit;

namespace Tests
{
    public class NetOpenXModelTests
    {
        [Fact]
        public void RecordsRoundTripWithoutUnsetFields()
        {
            ARPsPrimInfo prim = new ARPsPrimInfo { Meta = new Meta(), CARI_KOD = "C001", CARI_TEL = "", Sube_Kodu = 0, RISK_SINIRI = 1.5, KayitTarihi = new DateTime(2024, 1, 2, 3, 4, 5) };
            JObject json = JObject.Parse(JsonConvert.SerializeObject(prim));

            // The expected order puts Sube_Kodu before CARI_KOD and omits every property not set
            // above, yet CARI_TEL as an empty string and Sube_Kodu as zero still appear.
            Assert.Equal(new[] { "Meta", "Sube_Kodu", "CARI_KOD", "CARI_TEL", "RISK_SINIRI", "KayitTarihi" }, json.Properties().Select(p => p.Name));
            ARPsPrimInfo back = JsonConvert.DeserializeObject<ARPsPrimInfo>(json.ToString());
            Assert.NotNull(back.Meta);
            Assert.Equal(0, back.Sube_Kodu);
            Assert.Equal("", back.CARI_TEL);
            Assert.Equal(1.5, back.RISK_SINIRI);
            Assert.Equal(prim.KayitTarihi, back.KayitTarihi);

            ARPsSuppInfo supp = new ARPsSuppInfo { Meta = new Meta(), CARI_KOD = "C001", Kull1N = 2, CIRO_TARIHI = "2024-13-45" };
            // Kull1N given as 2 is written as 2.0, so it holds a floating value, and CIRO_TARIHI
            // is a plain string, so an impossible date passes through untouched.
            Assert.Equal("{\"Meta\":{},\"CARI_KOD\":\"C001\",\"Kull1N\":2.0,\"CIRO_TARIHI\":\"2024-13-45\"}", JsonConvert.SerializeObject(supp));

            // A JSON null is skipped, so populating an existing record keeps its value.
            JsonConvert.PopulateObject("{\"CARI_KOD\":null,\"Meta\":null,\"CARI_ISIM\":\"Yeni\"}", prim);
            Assert.Equal("C001", prim.CARI_KOD);
            Assert.NotNull(prim.Meta);
            Assert.Equal("Yeni", prim.CARI_ISIM);
            // The null again leaves Kull1N at 2 while PRIM is filled in.
            JsonConvert.PopulateObject("{\"Kull1N\":null,\"PRIM\":3}", supp);
            Assert.Equal(2, supp.Kull1N);
            Assert.Equal(3, supp.PRIM);
        }

        [Fact]
        public void EnumsKeepTheirNumbers()
        {
            // Pinning each number catches any reordering of enum members, which would change their
            // values.
            Assert.Equal(2, (int)JTVTTipi.vtOracle);
            Assert.Equal(3, (int)JTVTTipi.vtAS400);
            Assert.Equal(4, (int)JTUAKDepoOncelik.dponUretDepo);
            Assert.Equal(2, (int)JTStokPlanlamaKayitTip.tpMusteriSatici);
            Assert.Equal(2, (int)JTSubIsEmriStateType.sistBaslamadi);
            Assert.Equal(2, (int)JTTransactionTipi.ttGeriAl);
            Assert.Equal(2, (int)JTTurKisit.tkHepsi);
            Assert.Equal(1, (int)JTUpdateKodu.ukDegisenler);
            Assert.Equal(1, (int)JTUretSonDepo.usdTum);
            Assert.Equal(4, (int)JTUskDurumu.uskIptalEdildi);
            Assert.Equal(4, (int)JTUskSonucDurum.usdOnemsizHata);
            // dponHicbiri is the enum's zero value, so a default or uninitialized value reads as
            // it.
            Assert.Equal(default(JTUAKDepoOncelik), JTUAKDepoOncelik.dponHicbiri);
        }
    }
}
