/*
 * Data shapes for leave records. InformasiCutiItem is a flat row, while LeavesItem wraps
 * LeavesData, which carries paging counters and a LeavesDetail list.
 */
namespace RenvaLix.Entities
{
    public class InformasiCutiItem
    {
        public int ID { get; set; }
        public int No { get; set; }
        public string TanggalMulai { get; set; }
        public string TanggalBerakhir { get; set; }
        public int JumlahHari { get; set; }
    }

    public class LeavesItem
    {
        /// <summary>
        /// status is an int here, unlike the string status of the other envelopes in these
        /// entities.
        /// </summary>
        public int status { get; set; }
        public string message { get; set; }
        public string redirect_url { get; set; }
        public string redirect_formid { get; set; }
        public LeavesData data { get; set; }
    }

    public class LeavesData
    {
        public string Type { get; set; }
        public int Sisa { get; set; }
        public int CurrentPage { get; set; }
        public int TotalPage { get; set; }
        public System.Collections.Generic.List<LeavesDetail> Detail { get; set; }
    }

    public class LeavesDetail
    {
        public string BeginDate { get; set; }
        public string EndDate { get; set; }
        public int Qty { get; set; }
    }
}
