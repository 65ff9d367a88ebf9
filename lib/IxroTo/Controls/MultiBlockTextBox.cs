/*
 * TextBox that tracks whether enough characters have been entered, not counting hyphens. It raises
 * IsInputCompletedChanged only when that state flips.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Obtato.IxroTo.Controls
{
    /// <summary>
    /// 区切り(-)で分けた番号を入力するテキストボックスです。
    /// 区切りを除いた桁数が MaxLength に達すると入力完了になります。
    /// </summary>
    public class MultiBlockTextBox : TextBox
    {
        /// <summary>入力完了状態が変わったときに発生します。</summary>
        public event EventHandler IsInputCompletedChanged;

        private bool _isInputCompleted;

        /// <summary>入力が完了しているかどうか</summary>
        public bool IsInputCompleted
        {
            get { return _isInputCompleted; }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            // Every character except '-' counts, digit or not. With MaxLength 4, "12-34" counts 4
            // and completes, while "12-3" counts 3 and does not.
            string digits = (Text ?? string.Empty).Replace("-", string.Empty);
            // MaxLength 0 means no limit, so the box then never completes.
            bool completed = MaxLength > 0 && digits.Length >= MaxLength;
            // Compared with the previous state so handlers see only transitions, not every
            // keystroke.
            if (completed != _isInputCompleted)
            {
                _isInputCompleted = completed;
                if (IsInputCompletedChanged != null)
                    IsInputCompletedChanged(this, EventArgs.Empty);
            }
        }
    }
}
