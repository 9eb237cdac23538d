/*
 * Runs RackOMainForm as the application's main form and message loop.
 */
using System;
using System.Windows.Forms;

namespace PocketRackO
{
	static class Program
	{
		[MTAThread]
		static void Main()
		{
			Application.Run(new RackOMainForm());
		}
	}
}
