// Stand-in for the robotics controller program that loads IO objects: the types the plug-in uses
// from it, and a start that loads the plug-in named on the command line and runs its utilities.
using System;
using System.Linq;
using System.Reflection;
using Medulla.Types;

namespace Medulla.Types {
    public class IOObjectMonitorAttribute : Attribute { }
    public class IOObjectUtilityAttribute : Attribute { }
}

namespace LidarController {
    public struct LidarPoint2D { public float d, th, intensity; }

    public class Lidar2DIOObject {
        public int frame, scanC;
        public LidarPoint2D[] cachedLidar;
        // Where the host takes a scan.
        public void output() {
            Console.WriteLine("scan " + scanC + " frame " + frame + ":" + string.Concat(cachedLidar.Select(p => " " + p.d + "@" + p.th)));
        }
    }

    static class Host {
        // Reads one utility name a line from standard input and prints the monitors after each.
        [STAThread]
        static void Main(string[] args) {
            var type = Assembly.LoadFrom(args[0]).GetTypes().First(t => t.IsSubclassOf(typeof(Lidar2DIOObject)));
            var o = Activator.CreateInstance(type);
            type.GetMethod("Start").Invoke(o, null);
            string line;
            while ((line = Console.ReadLine()) != null) {
                var m = type.GetMethod(line);
                if (m == null || !m.IsDefined(typeof(IOObjectUtilityAttribute), false)) Console.WriteLine("no utility " + line);
                else try { m.Invoke(o, null); } catch (TargetInvocationException e) { Console.WriteLine(e.InnerException.Message); }
                foreach (var f in type.GetFields().Where(f => f.IsDefined(typeof(IOObjectMonitorAttribute), false)))
                    Console.WriteLine(f.Name + " = " + f.GetValue(o));
            }
        }
    }
}
