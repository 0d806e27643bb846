/*
 * Progress dialog contract with a title, a percentage and an optional cancel action. It extends
 * IDisposable, so a using block can release it.
 */
using System;

namespace Sage.BelviVan.VelbeLix.Support.DependencyService
    {
        public interface IProgressDialog : IDisposable
        {
            string Title { get; set; }

            int PercentComplete { get; set; }

            bool IsDeterministic { get; set; }

            bool IsShowing { get; }

            void SetCancel(Action onCancel, string cancelText = "Cancel");

            void Show();

            void Hide();
        }
    }
