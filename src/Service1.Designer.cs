namespace PrintQueueMonitor
{
    partial class Service1
    {
        private System.ComponentModel.IContainer components = null;
        private System.ServiceProcess.ServiceController serviceController1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.serviceController1 = new System.ServiceProcess.ServiceController();
            this.ServiceName = "Service1";
        }
    }
}
