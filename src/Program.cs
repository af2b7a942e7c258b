using System;
using System.Windows.Forms;

namespace CallaVio
{
    static class Program
    {
        //ulazna tacka programa, otvara glavni prozor
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new Form1());
        }
    }
}
