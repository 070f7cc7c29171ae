/*
 * Shows storage quota as a pie chart and refreshes it from the server on a background worker
 * started from the constructor. The worker calls RefreshQuotaFromServer on the QuotaDetails, and
 * the completion handler copies its totals into the chart or shows an error message. Closing the
 * form cancels a refresh still held in the field, and the field is cleared once results are
 * applied.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace IxriTix
{
    public partial class Quota : Form
    {
        private RefreshQuotaOperation _refreshQuotaOperation;

        public Quota(QuotaDetails quota)
        {
            InitializeComponent();

            _refreshQuotaOperation = new RefreshQuotaOperation(this, quota);
        }

        private class RefreshQuotaOperation : BackgroundWorkerWrapper
        {
            public QuotaDetails Quota;

            public RefreshQuotaOperation(Quota quotaForm, QuotaDetails quota)
            {
                this.Quota = quota;

                Worker.DoWork += quotaForm.RefreshQuota_DoWork;
                Worker.RunWorkerCompleted += quotaForm.RefreshQuota_RunWorkerCompleted;

                // The operation itself is the worker argument, so DoWork and the completion
                // handler receive the same object and its QuotaDetails.
                Worker.RunWorkerAsync(this);
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (this._refreshQuotaOperation != null)
            {
                _refreshQuotaOperation.Cancel();
            }

            base.OnFormClosing(e);
        }

        private void RefreshQuota_DoWork(object sender, DoWorkEventArgs args)
        {
            Quota.RefreshQuotaOperation refreshQuotaOperation = (Quota.RefreshQuotaOperation)args.Argument;

            refreshQuotaOperation.Quota.RefreshQuotaFromServer();

            args.Result = refreshQuotaOperation;
        }

        private void RefreshQuota_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs args)
        {
            if (args.Error != null)
            {
                // Errors are reported only for the operation this form still holds; once the field
                // is cleared, a late failure is dropped.
                if ((_refreshQuotaOperation != null) && (_refreshQuotaOperation.Worker == sender))
                {
                    try
                    {
                        // Rethrowing lets the catch clauses choose a message by exception type:
                        // network failures append their message, UserVisableException shows its
                        // own text, and anything else gets a generic one.
                        throw args.Error;
                    }
                    catch (System.Net.WebException e)
                    {
                        MessageBox.Show("An error occured when communicating with the server. " + e.Message);
                    }
                    catch (UserVisableException e)
                    {
                        MessageBox.Show(e.Message);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("An internal error occured (1).");
                    }
                }
            }
            else
            {
                if (!args.Cancelled)
                {
                    Quota.RefreshQuotaOperation refreshQuotaOperation = (Quota.RefreshQuotaOperation)args.Result;

                    // Results are also skipped when the operation's own Cancelled flag is set,
                    // leaving the chart at its designer values.
                    if (!refreshQuotaOperation.Cancelled)
                    {
                        this.quotaPie1.Total = refreshQuotaOperation.Quota.Total;
                        this.quotaPie1.Used = refreshQuotaOperation.Quota.Used;
                        this.quotaPie1.Files = refreshQuotaOperation.Quota.NumberOfFiles;

                        this._refreshQuotaOperation = null;
                    }
                }
            }
        }
    }
}
