// Stand-in for the ticketing server (the signed REST API the terminal talks to), written from the
// terminal's callers: BelleVia.Core RestClient and Data/SyncDB, BelleVia.Ui LoginPresenter and ConfigForm.
// It listens on 127.0.0.1 only and dispatches on the last segment(s) of the path, whatever prefix
// the configured endpoint has:
//   GET  .../validate                         licence check: always refused (500)
//   GET  .../validateUser                     answers the user name from OB_User ("name|")
//   GET  .../eventsSearch?dateFrom=&dateTo=   sessions in the date range (header/evento lines)
//   GET  .../session/{id}/tickets             the session's gates and tickets (header/evento/puntoAcceso/asiento)
//   POST .../updateTickets                    validations uploaded by a terminal (TR/EV/ST lines)
//   GET  .../session/{id}/changedTickets      tickets changed by uploads since updatedFrom (TR/EV/PA/ST)
// Events, sessions, gates and tickets come from a plain data file (see data.txt); uploads change
// them in memory and every validation received is appended to a log file. Every 200 body is gzip.
// The HMAC signature is not checked, only that the OB_* headers are there.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace TicketServerStandIn
{
    public class TicketServer
    {
        const string TimeFormat = "yyyy-MM-dd'T'HH:mm:ss";

        class Session
        {
            public int EventId, Id;
            public string Date, Name;
            public List<KeyValuePair<int, string>> Gates = new List<KeyValuePair<int, string>>();
        }

        class Ticket
        {
            public int SessionId, Gate, Status;
            public string Code, Promotion, Discount, Sector, Row, Column;
            public string LastUpdate = "";
            public DateTime? ChangedAt;   // set by an upload; changedTickets reports from it
            public string ChangedBy;      // OB_Terminal of that upload
        }

        readonly object _lock = new object();
        readonly Dictionary<int, string> _events = new Dictionary<int, string>();
        readonly List<Session> _sessions = new List<Session>();
        readonly List<string> _promotions = new List<string>();
        readonly List<string> _discounts = new List<string>();
        readonly Dictionary<string, Ticket> _tickets = new Dictionary<string, Ticket>();
        HttpListener _listener;
        Thread _thread;

        public int Port { get; private set; }
        /// <summary>Validations received, one line each: server time;terminal;code;gate;estado;fecha;ok|desconocida.</summary>
        public string LogFile { get; private set; }
        /// <summary>If set, one line per request (method, path, status).</summary>
        public TextWriter Trace { get; set; }

        /// <summary>Loads the data file and listens on http://127.0.0.1:port/. The log defaults to
        /// validaciones.log beside the data file.</summary>
        public void Start(int port, string dataFile, string logFile = null)
        {
            Load(dataFile);
            Port = port;
            LogFile = logFile ?? Path.Combine(Path.GetDirectoryName(Path.GetFullPath(dataFile)), "validaciones.log");
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true, Name = "TicketServer" };
            _thread.Start();
        }

        public void Stop()
        {
            if (_listener == null) return;
            _listener.Close();
            _thread.Join(5000);
            _listener = null;
        }

        // Session dates are given as days from today plus a time, so the data is always ahead.
        void Load(string dataFile)
        {
            DateTime today = DateTime.Today;
            foreach (string raw in File.ReadAllLines(dataFile, Encoding.UTF8))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] f = line.Split(';');
                switch (f[0])
                {
                    case "evento":
                        _events[int.Parse(f[1])] = f[2];
                        break;
                    case "sesion":
                        DateTime date = today.AddDays(int.Parse(f[3])) + TimeSpan.ParseExact(f[4], @"hh\:mm", CultureInfo.InvariantCulture);
                        _sessions.Add(new Session { EventId = int.Parse(f[1]), Id = int.Parse(f[2]), Date = date.ToString(TimeFormat), Name = f[5] });
                        break;
                    case "puerta":
                        FindSession(int.Parse(f[1])).Gates.Add(new KeyValuePair<int, string>(int.Parse(f[2]), f[3]));
                        break;
                    case "promocion":
                        _promotions.Add(f[1] + ";" + f[2]);
                        break;
                    case "descuento":
                        _discounts.Add(f[1] + ";" + f[2]);
                        break;
                    case "entrada":
                        _tickets[f[2]] = new Ticket
                        {
                            SessionId = int.Parse(f[1]), Code = f[2], Gate = int.Parse(f[3]), Status = int.Parse(f[4]),
                            Promotion = f[5], Discount = f[6], Sector = f[7], Row = f[8], Column = f[9]
                        };
                        break;
                    default:
                        throw new FormatException("Linea desconocida en " + dataFile + ": " + line);
                }
            }
        }

        Session FindSession(int id)
        {
            return _sessions.FirstOrDefault(s => s.Id == id);
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = _listener.GetContext(); }
                catch (Exception) { return; }   // listener closed by Stop
                try { Handle(ctx); }
                catch (Exception e)
                {
                    if (Trace != null) Trace.WriteLine("Error: " + e);
                    try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch (Exception) { }
                }
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            string[] seg = req.Url.AbsolutePath.Trim('/').Split('/');
            string op = seg[seg.Length - 1];
            int status = 200;
            string body = null;
            int sessionId = 0;
            bool sessionOp = seg.Length >= 3 && seg[seg.Length - 3] == "session" && int.TryParse(seg[seg.Length - 2], out sessionId);

            lock (_lock)
            {
                if (op == "validate")
                    status = 500;   // the licence key is never accepted
                else if (!Signed(req))
                    status = 401;
                else if (op == "updateTickets")
                    status = req.HttpMethod != "POST" ? 405 : Upload(Read(req), req.Headers["OB_Terminal"], out body);
                else if (req.HttpMethod != "GET")
                    status = 405;
                else if (op == "validateUser")
                    status = ValidateUser(req.Headers["OB_User"], out body);
                else if (op == "eventsSearch")
                    status = EventsSearch(req.QueryString["dateFrom"], req.QueryString["dateTo"], out body);
                else if (sessionOp && op == "tickets")
                    status = Tickets(sessionId, out body);
                else if (sessionOp && op == "changedTickets")
                    status = ChangedTickets(sessionId, req.QueryString["updatedFrom"], req.QueryString["excludeSelfValidations"], req.Headers["OB_Terminal"], out body);
                else
                    status = 404;
            }

            if (Trace != null) Trace.WriteLine(req.HttpMethod + " " + req.Url.PathAndQuery + " -> " + status);
            HttpListenerResponse resp = ctx.Response;
            resp.StatusCode = status;
            if (status == 200)
            {
                byte[] zipped = Gzip(body);
                resp.AddHeader("Content-Encoding", "gzip");
                resp.ContentType = "text/plain; charset=utf-8";
                resp.ContentLength64 = zipped.Length;
                resp.OutputStream.Write(zipped, 0, zipped.Length);
            }
            resp.Close();
        }

        // Only the presence of the signature headers is checked, not the HMAC itself.
        static bool Signed(HttpListenerRequest req)
        {
            string auth = req.Headers["Authorization"];
            return auth != null && auth.StartsWith("OB_HMAC ")
                && !string.IsNullOrEmpty(req.Headers["OB_Date"]) && !string.IsNullOrEmpty(req.Headers["OB_Terminal"]);
        }

        static string Read(HttpListenerRequest req)
        {
            using (var reader = new StreamReader(req.InputStream, Encoding.UTF8))
                return reader.ReadToEnd();
        }

        static byte[] Gzip(string text)
        {
            var ms = new MemoryStream();
            using (var gz = new GZipStream(ms, CompressionMode.Compress))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                gz.Write(bytes, 0, bytes.Length);
            }
            return ms.ToArray();
        }

        static int ValidateUser(string obUser, out string body)
        {
            body = (obUser ?? "").TrimEnd('|').Trim();
            return body.Length > 0 ? 200 : 500;
        }

        int EventsSearch(string dateFrom, string dateTo, out string body)
        {
            body = null;
            DateTime from, to;
            if (!DateTime.TryParseExact(dateFrom, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out from)
                || !DateTime.TryParseExact(dateTo, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out to))
                return 400;

            var found = _sessions.Where(s =>
            {
                DateTime day = DateTime.ParseExact(s.Date, TimeFormat, CultureInfo.InvariantCulture).Date;
                return day >= from && day <= to;
            }).OrderBy(s => s.Date, StringComparer.Ordinal).ToList();
            if (found.Count == 0)
                return 500;   // the terminal reads 500 as "no events"

            var sb = new StringBuilder("header;0;").Append(Now()).Append('\n');
            foreach (Session s in found)
                sb.Append(EventLine("evento", s));
            body = sb.ToString();
            return 200;
        }

        int Tickets(int sessionId, out string body)
        {
            body = null;
            Session s = FindSession(sessionId);
            if (s == null)
                return 500;   // read as "no tickets"

            var sb = new StringBuilder("header;0;").Append(Now()).Append('\n');
            sb.Append(EventLine("evento", s));
            foreach (var gate in s.Gates)
                sb.Append("puntoAcceso;").Append(gate.Key).Append(';').Append(gate.Value).Append('\n');
            foreach (string p in _promotions)
                sb.Append("promocion;").Append(p).Append('\n');
            foreach (string d in _discounts)
                sb.Append("descuento;").Append(d).Append('\n');
            foreach (Ticket t in _tickets.Values.Where(t => t.SessionId == sessionId))
                sb.Append(TicketLine("asiento", t));
            body = sb.ToString();
            return 200;
        }

        // Tickets of the session changed by an upload at or after updatedFrom (all of them when it is
        // empty); excludeSelfValidations=True leaves out the changes this terminal uploaded itself.
        int ChangedTickets(int sessionId, string updatedFrom, string excludeSelf, string terminal, out string body)
        {
            body = null;
            Session s = FindSession(sessionId);
            if (s == null)
                return 500;
            DateTime since = DateTime.MinValue;
            if (!string.IsNullOrEmpty(updatedFrom)
                && !DateTime.TryParseExact(updatedFrom, TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out since))
                return 400;
            bool exclude = string.Equals(excludeSelf, "true", StringComparison.OrdinalIgnoreCase);

            var sb = new StringBuilder("TR;0;").Append(Now()).Append('\n');
            sb.Append(EventLine("EV", s));
            foreach (var gate in s.Gates)
                sb.Append("PA;").Append(gate.Key).Append(';').Append(gate.Value).Append('\n');
            foreach (Ticket t in _tickets.Values.Where(t => t.SessionId == sessionId))
            {
                if (string.IsNullOrEmpty(updatedFrom) ||
                    (t.ChangedAt >= since && !(exclude && t.ChangedBy == terminal)))
                    sb.Append(TicketLine("ST", t));
            }
            body = sb.ToString();
            return 200;
        }

        // The upload: TR;<terminal>;<time>, EV;<event>;<session>;;; then ST;<code>;<gate>;<estado>;<fecha>;;;;;
        // per ticket. Anything else, or a short or non-numeric field, refuses the whole upload.
        int Upload(string text, string terminal, out string body)
        {
            body = null;
            var lines = text.Split('\n').Where(l => l.Length > 0).Select(l => l.Split(';')).ToList();
            if (lines.Count == 0 || lines[0][0] != "TR" || lines[0].Length < 3)
                return 500;
            int n;
            var seats = new List<string[]>();
            foreach (string[] f in lines.Skip(1))
            {
                if (f[0] == "EV" && f.Length >= 6 && int.TryParse(f[1], out n) && int.TryParse(f[2], out n))
                    continue;
                if (f[0] == "ST" && f.Length >= 10 && f[1].Trim().Length > 0 && int.TryParse(f[2], out n) && int.TryParse(f[3], out n))
                    seats.Add(f);
                else
                    return 500;
            }

            string now = Now();
            var log = new StringBuilder();
            foreach (string[] f in seats)
            {
                Ticket t;
                bool known = _tickets.TryGetValue(f[1].Trim(), out t);
                if (known)
                {
                    t.Gate = int.Parse(f[2]);
                    t.Status = int.Parse(f[3]);
                    t.LastUpdate = f[4];
                    t.ChangedAt = DateTime.ParseExact(now, TimeFormat, CultureInfo.InvariantCulture);
                    t.ChangedBy = terminal;
                }
                log.Append(now).Append(';').Append(terminal).Append(';').Append(f[1].Trim()).Append(';').Append(f[2])
                   .Append(';').Append(f[3]).Append(';').Append(f[4]).Append(';').Append(known ? "ok" : "desconocida").Append('\n');
            }
            File.AppendAllText(LogFile, log.ToString(), new UTF8Encoding(false));
            body = "OK";
            return 200;
        }

        string EventLine(string tag, Session s)
        {
            return tag + ";" + s.EventId + ";" + s.Id + ";" + s.Date + ";" + _events[s.EventId] + ";" + s.Name + "\n";
        }

        static string TicketLine(string tag, Ticket t)
        {
            return string.Join(";", tag, t.Code, t.Gate, t.Status, t.LastUpdate, t.Promotion, t.Discount, t.Sector, t.Row, t.Column) + "\n";
        }

        static string Now()
        {
            return DateTime.Now.ToString(TimeFormat, CultureInfo.InvariantCulture);
        }
    }
}
