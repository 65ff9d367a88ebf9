// Stand-in for the payroll host's data contracts (Obtato.Kyuyo.DataContract): the view kinds and
// the saved Shinkokusho view that KyuyoService passes on. Member names are the stand-in's own.
using System.Runtime.Serialization;

namespace Obtato.Kyuyo.DataContract
{
    /// <summary>年調から開かせる給与側の画面</summary>
    public enum KyuyoViewKind
    {
        GensenChoshuhyo,
        ChinginDaicho,
    }

    /// <summary>年調側の申告書画面</summary>
    public enum NenchoViewKind
    {
        FuyoKojoShinkokusho,
        HokenryoKojoShinkokusho,
        JutakuLoanShinkokusho,
    }

    /// <summary>給与データの更新の種類</summary>
    public enum UpdateKind
    {
        CommonMaster,
        Employee,
    }

    public enum OpenViewResult
    {
        OK,
    }

    /// <summary>新改画面を開く際に表示する従業員と画面の種類</summary>
    [DataContract]
    public class ShinkokushoView
    {
        public ShinkokushoView(long employeeId, NenchoViewKind viewKind)
        {
            EmployeeID = employeeId;
            ViewKind = viewKind;
        }

        [DataMember]
        public long EmployeeID { get; private set; }

        [DataMember]
        public NenchoViewKind ViewKind { get; private set; }
    }
}
