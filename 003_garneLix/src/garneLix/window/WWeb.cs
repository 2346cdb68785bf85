/*
 * Shows a web page in a fixed-size WinForms dialog and records the address the browser ends up on.
 * The constructor stores the title and URL. Loading the form applies the title and starts
 * navigation, and each completed navigation updates nowUrl.
 */
namespace GarneLix.window {
    using GarneLix;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class WWeb : Form {
        string title;
        string url;
        /// <summary>
        /// Starts as the requested URL, so it holds a value before any navigation finishes. After
        /// that it follows each page the browser reaches.
        /// </summary>
        public string nowUrl;

        private IContainer components = null;
        private WebBrowser webBrowser1;

        public WWeb( string title, string url ) {
            InitializeComponent();
            this.title = title;
            this.url = url;
            nowUrl = url;
        }

        private void WWeb_Load( object sender, EventArgs e ) {
            this.Text = title;
            
            webBrowser1.Navigated += WebBrowser1_Navigated;
            webBrowser1.Navigate( url );
        }

        private void WebBrowser1_Navigated( object sender, WebBrowserNavigatedEventArgs e ) {
            nowUrl = webBrowser1.Url.ToString();
        }

        protected override void Dispose( bool disposing ) {
            if( disposing && ( components != null ) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent() {
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.Location = new System.Drawing.Point( 0, 0 );
            this.webBrowser1.MinimumSize = new System.Drawing.Size( 20, 20 );
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new System.Drawing.Size( 1008, 711 );
            this.webBrowser1.TabIndex = 0;
            // 
            // WWeb
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 12F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size( 1008, 711 );
            this.Controls.Add( this.webBrowser1 );
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WWeb";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "WWeb";
            this.Load += new System.EventHandler( this.WWeb_Load );
            this.ResumeLayout( false );
        }
    }
}
