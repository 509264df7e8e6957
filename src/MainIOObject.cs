/*
 * Replays laser frames from a text file that Init loads. Each frame spans sixteen lines, and its
 * distance list is the fourteenth line of the block. Every step goes through OpenLidar, which
 * advances frame before reading, so Again and Prev first subtract one or two to land on the same
 * or the previous frame. Start runs a loop that calls OpenLidar every 40 ms while Auto is set
 * and a file is loaded.
 */
using System;
using System.Linq;
using System.IO;
using Medulla.Types;
using System.Threading;
using System.Windows.Forms;
using System.Threading.Tasks;

namespace ROSBagLidar {
    class MainIOObject : LidarController.Lidar2DIOObject {
        string[] _lines;
        [IOObjectMonitor]
        public long CachedTick = 0;
        [IOObjectMonitor]
        public string Fname = "?";
        [IOObjectMonitor]
        public bool Auto = false;
        public MainIOObject()
        {
            
        }
        public void Start()
        {
            new Thread(()=>{
                while (true) {
                    if (Auto && _lines != null) OpenLidar();
                    Thread.Sleep(40);
                }
            }){ IsBackground = true }.Start();
        }
        [IOObjectUtility]
        public void Stuck() {
            // Spins on a worker thread for five seconds, repeatedly adding the sine of the fixed
            // start tick count, times 100, to CachedTick.
            Task.Factory.StartNew(()=>{
                var s = DateTime.Now;
                while (s.AddSeconds(5)>DateTime.Now) {
                    CachedTick += (long)(Math.Sin(s.Ticks)*100);
                }
            });
        }
        [IOObjectUtility]
        public void Init()
        {
            var d = new OpenFileDialog();
            d.Filter = "所有文件|*.*";
            if (d.ShowDialog() != DialogResult.OK) return;
            _lines = File.ReadAllLines(Fname = d.FileName);
            OpenLidar();
        }
        [IOObjectUtility]
        public void Next()
        {
            OpenLidar();
        }
        [IOObjectUtility]
        public void Again()
        {
            frame--;
            OpenLidar();
        }
        [IOObjectUtility]
        public void Prev()
        {
            frame-=2;
            OpenLidar();
        }
        void OpenLidar()
        {
            frame++;
            var cf = frame*16+13;
            if (cf >= _lines.Length || cf < 0)
            {
                frame = 0;
                cf = frame*16+13;
            }
            // Drops the first nine characters and the last one, leaving the comma-separated
            // readings.
            var ls = _lines[cf].Substring(9,_lines[cf].Length-10).Split(',');
            // Readings are scaled by 1000 and spread evenly over 360 degrees: with 360 values,
            // index 90 sits at 90 degrees.
            cachedLidar = ls.Select((s,i)=> new LidarController.LidarPoint2D{
                d = Convert.ToSingle(s, System.Globalization.CultureInfo.InvariantCulture)*1000,
                intensity = 0,
                th = ((float)i/ls.Length)*360
            }).ToArray();
            scanC++;
            output();
        }
        [IOObjectUtility]
        public void switch_auto_next()
        {
            Auto = !Auto;
        }
        [IOObjectUtility]
        public void Reset()
        {
            frame = 0;
        }
    }
}
