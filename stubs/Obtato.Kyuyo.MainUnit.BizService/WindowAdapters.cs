// Stand-in for the payroll host's window adapters (Obtato.Kyuyo.MainUnit.BizService): the host's main
// window is not here, so they write what they would show to the console and keep the last view shown.
using System;
using Obtato.Kyuyo.DataContract;

namespace Obtato.Kyuyo.MainUnit.BizService
{
    public static class WindowControllAdapter
    {
        /// <summary>The last view the host was asked to show (null before any).</summary>
        public static KyuyoViewKind? ShownView { get; private set; }

        public static void ShowForegroundWindow()
        {
            Console.WriteLine("[給与ホスト] メインウィンドウを手前に表示");
        }

        public static OpenViewResult ShowSpecificView(KyuyoViewKind viewKind)
        {
            ShownView = viewKind;
            Console.WriteLine("[給与ホスト] 画面を表示: " + viewKind);
            return OpenViewResult.OK;
        }
    }

    public static class ClosingAdapter
    {
        public static void NenchoModuleClosing()
        {
            Console.WriteLine("[給与ホスト] 年調モジュールが閉じられる");
        }
    }
}
