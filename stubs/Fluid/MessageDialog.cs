// Stand-in for the Fluid touch-control library, written for this program: a modal question
// dialog drawn with Windows Forms/System.Drawing onto the FluidHost.
using System;
using System.Drawing;
using System.Windows.Forms;
using Fluid.Classes;

namespace Fluid.Controls
{
    /// <summary>
    /// A modal band across the host with a wrapped message and OK / Cancel buttons; either
    /// button closes it and raises Result.
    /// </summary>
    public class MessageDialog : FluidPanel
    {
        private const int DialogHeight = 110;
        private const int ButtonWidth = 80;
        private const int ButtonHeight = 26;
        private FluidLabel messageLabel;
        private FluidButton okButton;
        private FluidButton cancelButton;

        public event EventHandler<DialogEventArgs> Result;

        public string Message
        {
            get { return messageLabel.Text; }
            set { messageLabel.Text = value; }
        }

        public string OkText
        {
            get { return okButton.Text; }
            set { okButton.Text = value; }
        }

        public string CancelText
        {
            get { return cancelButton.Text; }
            set { cancelButton.Text = value; }
        }

        protected override void InitControl()
        {
            base.InitControl();
            BackColor = Color.FromArgb(48, 48, 48);
            messageLabel = new FluidLabel(string.Empty, 10, 8, 220, 60);
            messageLabel.ForeColor = Color.White;
            messageLabel.Format.Alignment = StringAlignment.Center;
            messageLabel.LineAlignment = StringAlignment.Center;
            Controls.Add(messageLabel);
            okButton = new FluidButton("OK");
            okButton.Click += delegate { Finish(DialogResult.OK); };
            Controls.Add(okButton);
            cancelButton = new FluidButton("Cancel");
            cancelButton.Click += delegate { Finish(DialogResult.Cancel); };
            Controls.Add(cancelButton);
        }

        /// <summary>Lays the dialog out across the host, centred vertically, then shows it modally.</summary>
        public override void ShowModal(ShowTransition transition)
        {
            FluidHost host = FluidHost.Instance;
            Size area = host != null ? host.ClientSize : new Size(240, 320);
            Bounds = new Rectangle(0, Math.Max(0, (area.Height - DialogHeight) / 2), area.Width, DialogHeight);
            messageLabel.Bounds = new Rectangle(10, 8, area.Width - 20, DialogHeight - ButtonHeight - 22);
            int buttonTop = DialogHeight - ButtonHeight - 8;
            int gap = 20;
            okButton.Bounds = new Rectangle(area.Width / 2 - gap / 2 - ButtonWidth, buttonTop, ButtonWidth, ButtonHeight);
            cancelButton.Bounds = new Rectangle(area.Width / 2 + gap / 2, buttonTop, ButtonWidth, ButtonHeight);
            base.ShowModal(transition);
        }

        public override void OnPaint(FluidPaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle r = e.ControlBounds;
            using (Pen border = new Pen(Color.Silver, 2f))
            {
                e.Graphics.DrawRectangle(border, r.X + 1, r.Y + 1, r.Width - 2, r.Height - 2);
            }
        }

        private void Finish(DialogResult result)
        {
            Close();
            Result?.Invoke(this, new DialogEventArgs(result));
        }
    }
}
