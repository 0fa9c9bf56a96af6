using Renci.SshNet;
using Renci.SshNet.Common;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WinSCP;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Management;
using System.Security.Cryptography;
using System.Security.Policy;
using Color = System.Windows.Media.Color;
using Ical.Net.CalendarComponents;
using Ical.Net;

namespace Designer
{
    public partial class MainWindow : Window
    {
    }
}
