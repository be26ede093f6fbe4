namespace Launcher.Launcher.Scripts.UI
{
    using System;
    using TMPro;
    using UnityEngine;

    /// <summary>
    /// The screen's message dialog: a title, a message and two buttons whose actions the caller
    /// hands over when it shows the dialog.
    /// </summary>
    public sealed class Dialog : MonoBehaviour
    {
        public TextMeshProUGUI TitleTxt;
        public TextMeshProUGUI MessageTxt;
        private Action _onClose;
        private Action _onConfirm;

        public void ShowInfoDialog(string title, string message, Action onClose)
        {
            ShowDialog(title, message, onClose, onClose);
        }

        public void ShowErrorDialog(string title, string message, Action onConfirm, Action onClose)
        {
            ShowDialog(title, message, onClose, onConfirm);
        }

        public void ShowDialog(string title, string message, Action onClose, Action onConfirm)
        {
            TitleTxt.text = title;
            MessageTxt.text = message;
            _onClose = onClose;
            _onConfirm = onConfirm;
            gameObject.SetActive(true);
        }

        public void CloseDialog()
        {
            gameObject.SetActive(false);
        }

        public void ConfirmDialog()
        {
            CloseDialog();
        }

        /// <summary>
        /// The close button's click.
        /// </summary>
        public void OnCloseButton()
        {
            _onClose();
        }

        /// <summary>
        /// The confirm button's click.
        /// </summary>
        public void OnConfirmButton()
        {
            _onConfirm();
        }
    }
}
