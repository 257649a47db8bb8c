/*
 * Starts the frame thread, then runs the control form with the first argument or an empty string.
 * The process exits with code 1 through the DriveControlEvents callback, or with code 0 once
 * Application.Run returns.
 */
using System;
using System.Windows.Forms;
using Microsoft.Robotics.Simulation.Engine;

namespace ZALVETIA.Rescue
{
    static class Program
    {
        /// <summary>Starts the simulator with the user's key, the first argument.</summary>
        [STAThread]
        static void Main(string[] args)
        {
            SimulationEngine.Start();
            Application.EnableVisualStyles();
            ControlForm form = new ControlForm(args.Length > 0 ? args[0] : "");
            form.eventsPort = new DriveControlEvents(msg => Environment.Exit(1));
            Application.Run(form);
            Environment.Exit(0);
        }
    }
}
