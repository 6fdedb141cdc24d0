/*
 * Plain data classes with auto-properties and no logic, describing an employee record in several
 * shapes. AbstractEmployeeInfoItem, ApprovedEmployeeInfo and TemporaryEmployeeInfo share one
 * envelope of status, message, redirect_url and redirect_formid, and differ only in the type of
 * data. DataApprovedEmployeeInfo and Profile both compose the same four groups: InformasiUmum,
 * ListAlamat, Pendukung and Komunikasi. DataTemporaryEmployeeInfo adds a list of Attachment
 * records beside its Profile. No constructor here creates the nested objects, so every reference
 * property starts as null.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace RenvaLix.Entities
{
    /// <summary>
    /// A flat set of twenty string properties that all follow the ahmhressf01_..._edit naming.
    /// Unlike the nested types below, it has no Id pairs and no numbers, and each value starts as
    /// null.
    /// </summary>
    public class EmployeeInfoItem
    {
        public string ahmhressf01_agama_edit { get; set; }
        public string ahmhressf01_tmplahir_edit { get; set; }
        public string ahmhressf01_tgllahir_edit { get; set; }
        public string ahmhressf01_noktp_edit { get; set; }
        public string ahmhressf01_tmpterbit_edit { get; set; }
        public string ahmhressf01_tglterbit_edit { get; set; }
        public string ahmhressf01_berlaku_edit { get; set; }
        public string ahmhressf01_almt_edit { get; set; }
        public string ahmhressf01_kota_edit { get; set; }
        public string ahmhressf01_kodepos_edit { get; set; }
        public string ahmhressf01_region_edit { get; set; }
        public string ahmhressf01_kelurahan_edit { get; set; }
        public string ahmhressf01_kecamatan_edit { get; set; }
        public string ahmhressf01_rt_edit { get; set; }
        public string ahmhressf01_rw_edit { get; set; }
        public string ahmhressf01_telp_edit { get; set; }
        public string ahmhressf01_hp_edit { get; set; }
        public string ahmhressf01_ukrnbaju_edit { get; set; }
        public string ahmhressf01_ukrnsepatu_edit { get; set; }
        public string ahmhressf01_ukrnclana_edit { get; set; }
    }

    /// <summary>
    /// An envelope whose data is the flat EmployeeInfoItem. The same four envelope fields repeat in
    /// the next two classes, so keeping the three in step means editing each one.
    /// </summary>
    public class AbstractEmployeeInfoItem
    {
        public string status { get; set; }
        public string message { get; set; }
        public string redirect_url { get; set; }
        public string redirect_formid { get; set; }
        public EmployeeInfoItem data { get; set; }
    }

    public class ApprovedEmployeeInfo
    {
        public string status { get; set; }
        public string message { get; set; }
        public string redirect_url { get; set; }
        public string redirect_formid { get; set; }
        public DataApprovedEmployeeInfo data { get; set; }
    }

    public class TemporaryEmployeeInfo
    {
        public string status { get; set; }
        public string message { get; set; }
        public string redirect_url { get; set; }
        public string redirect_formid { get; set; }
        public DataTemporaryEmployeeInfo data { get; set; }
    }

    /// <summary>
    /// Only iumur and ijumlahAnak are int, defaulting to 0; every other property is a string
    /// defaulting to null. Many values sit beside a same-named ...Id string, and nothing here keeps
    /// the two halves of a pair in agreement.
    /// </summary>
    public class InformasiUmum
    {
        public string vnama { get; set; }
        public string dtanggalLahir { get; set; }
        public string vtempatLahir { get; set; }
        public int iumur { get; set; }
        public string vjenisKelamin { get; set; }
        public string vjenisKelaminId { get; set; }
        public string vagama { get; set; }
        public string vagamaId { get; set; }
        public string vstatusPernikahan { get; set; }
        public string vstatusPernikahanId { get; set; }
        public string dtanggalPernikahan { get; set; }
        public int ijumlahAnak { get; set; }
        public string vstatusKeluarga { get; set; }
        public string vstatusPernikahanSebelumnya { get; set; }
        public string vstatusPernikahanSebelumnyaId { get; set; }
        public string vukuranBaju { get; set; }
        public string vukuranBajuId { get; set; }
        public string vukuranCelana { get; set; }
        public string vukuranCelanaId { get; set; }
        public string vukuranSepatu { get; set; }
        public string vukuranSepatuId { get; set; }
    }
    /// <summary>
    /// One address shape that ListAlamat reuses for both of its entries. Most parts pair with an
    /// ...Id string, while vrt, vrw, valamat, vkodepos and vnotlp have no Id.
    /// </summary>
    public class Alamat
    {
        public string vjenisTempatTinggal { get; set; }
        public string vjenisTempatTinggalId { get; set; }
        public string vnegara { get; set; }
        public string vnegaraId { get; set; }
        public string vprovinsi { get; set; }
        public string vprovinsiId { get; set; }
        public string vkota { get; set; }
        public string vkotaId { get; set; }
        public string vkecamatan { get; set; }
        public string vkecamatanId { get; set; }
        public string vkelurahan { get; set; }
        public string vkelurahanId { get; set; }
        public string vrt { get; set; }
        public string vrw { get; set; }
        public string valamat { get; set; }
        public string vkodepos { get; set; }
        public string vnotlp { get; set; }
    }
    /// <summary>
    /// Both properties use the same Alamat type, so a change to Alamat alters both addresses at
    /// once.
    /// </summary>
    public class ListAlamat
    {
        public Alamat alamatKtp { get; set; }
        public Alamat alamatSaatIni { get; set; }
    }

    public class KTP
    {
        public string vnoKtp { get; set; }
        public string dterbit { get; set; }
        public string dmasaBerlaku { get; set; }
        public string vlokasi { get; set; }
    }

    public class NPWP
    {
        public string vnoNpwp { get; set; }
    }

    public class BPJS
    {
        public string vnoBpjs { get; set; }
    }
    public class BPJSKetenagakerjaan
    {
        public string vnoBpjsKetenagakerjaan { get; set; }
    }

    public class MedicalClaim
    {
        public string vnoMedicalClaim { get; set; }
    }

    /// <summary>
    /// Groups five single-purpose holders, of which KTP is the only one with more than one
    /// property.
    /// </summary>
    public class Pendukung
    {
        public KTP ktp { get; set; }
        public NPWP npwp { get; set; }
        public BPJS bpjs { get; set; }
        public BPJSKetenagakerjaan bpjsKetenagakerjaan { get; set; }
        public MedicalClaim medicalClaim { get; set; }
    }
    public class Komunikasi
    {
        public string vbahasa { get; set; }
        public string vbahasaId { get; set; }
        public string vnoTlpSeluler { get; set; }
        public string vnoPanggilanDarurat { get; set; }
        public string vmediaSosial { get; set; }
        public string vmediaSosialId { get; set; }
        public string vmediaSosialUsername { get; set; }
    }
    /// <summary>
    /// Wraps the four profile groups plus the four wf strings; Profile below holds the same groups
    /// without the wf strings.
    /// </summary>
    public class DataApprovedEmployeeInfo
    {
        public InformasiUmum informasiUmum { get; set; }
        public ListAlamat listAlamat { get; set; }
        public Pendukung pendukung { get; set; }
        public Komunikasi komunikasi { get; set; }
        public string wfguid { get; set; }
        public string wfstat { get; set; }
        public string wfstatnote { get; set; }
        public string wfresult { get; set; }
    }

    public class Attachment
    {
        public string docid { get; set; }
        public string docid_desc { get; set; }
        public string docname { get; set; }
        public string filename { get; set; }
        public string created_date { get; set; }
    }

    /// <summary>
    /// Holds the same four groups as DataApprovedEmployeeInfo, but here the Pendukung property is
    /// named dataPendukung rather than pendukung. Code that moves data between the two shapes has
    /// to map that name.
    /// </summary>
    public class Profile
    {
        public InformasiUmum informasiUmum { get; set; }
        public ListAlamat listAlamat { get; set; }
        public Pendukung dataPendukung { get; set; }
        public Komunikasi komunikasi { get; set; }
    }
    /// <summary>
    /// Pairs a Profile with its Attachment list; attachments stays null until assigned and is not
    /// an empty list.
    /// </summary>
    public class DataTemporaryEmployeeInfo
    {
        public Profile profile { get; set; }
        public List<Attachment> attachments { get; set; }
    }
}
