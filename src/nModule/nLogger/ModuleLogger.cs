/*
 * An in-game log console: it captures Unity log messages, stores them as color-tagged rich-text
 * lines, and shows a scrollable window of them that a five-finger hold toggles. OnRegister binds
 * state, reports errors to the analytics session, wires buttons and scrollbars, and installs
 * LogLineInit. Start waits a frame, measures the line height and the number of visible lines, then
 * swaps LogLineInit for LogLine, which trims the list and follows the bottom. Callbacks from other
 * threads are queued and replayed in Update. The endpoint buttons clear the session ID, set the
 * backend endpoint and trigger a disconnect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Text;


namespace nModule.nLogger {
    using nState;

    public class ModuleLogger : nCore.ModuleWithState<State.Logger> {
        public Canvas canvas;
        public GameObject container;
        public Text txtLog;
        public Text txtScroll;
        public Text txtLines;
        public Text txtVersion;
        public Scrollbar scrollbarV;
        public Scrollbar scrollbarH;
        public int offsetAreaHeight;
        public int offsetAreaWidth;
        public Button btnDev;
        public Button btnStage;
        public Button btnProd;
        public Button btnClean;

        public Toggle togClearData;
        public Toggle togStats;
        public DebugInfo stats;

        [Space]
        public bool disable;

        /// <summary>
        /// Mirrors whether the container is shown; Print does nothing while this is false.
        /// </summary>
        private bool active;
        /// <summary>
        /// Index of the first visible log entry.
        /// </summary>
        private int scroll;
        /// <summary>
        /// Number of entries in log as of the last update.
        /// </summary>
        private int lines;

        private float lineHeight;
        private float areaHeight;
        /// <summary>
        /// Number of lines that fit on screen; it stays zero until Start measures it.
        /// </summary>
        private int maxLines;
        private float maxWidth;

        RectTransform rect;

        private TextGenerator textGenerator;
        private TextGenerationSettings textSettings;

        private Dictionary<LogType, System.Action<string, string>> logParser;
        private List<string> log;
        private StringBuilder sb;
        // Lines logged on other threads wait here for Update on the main thread.
        private readonly Queue<System.Action> offThread = new Queue<System.Action>();
        private System.Threading.Thread mainThread;

        static Application.LogCallback pv;

        public override void OnEditorLoad() {
            canvas.worldCamera = Camera.main;
        }

        protected override void OnRegister() {
            BindState(STATE.logger);
            OnEditorLoad();

            // Added before the disable check, so errors and exceptions are still reported when the
            // console is destroyed; each text is cut to 250 characters.
            Application.logMessageReceivedThreaded +=
                ((condition, stackTrace, type) => {
                    if (type == LogType.Error || type == LogType.Exception) {
                        Game.STATE.deltaDna.Session
                            .AppError(
                                Utilz.Truncate(condition, 250),
                                Utilz.Truncate(stackTrace, 250))
                            ;
                        if (Game.STATE.storage.isFirstSession) {
                            Game.STATE.deltaDna.Session.AppFirstError();
                        }
                    }
                });

            if (disable) {
                Destroy(gameObject);
                Destroy(container);
                Ready(false);
                return;
            }

            togClearData.onValueChanged.AddListener(isOn => {
                STATE.storage.clearPrefsNextRun.val = isOn;
            });

            txtVersion.text = STATE.app.version;

            rect = txtLog.transform as RectTransform;

            sb = new StringBuilder();
            log = new List<string>();
            mainThread = System.Threading.Thread.CurrentThread;

            // Covers all five LogType values, so the lookup by type always finds an entry; errors
            // and exceptions also add one grey line per stack-trace line.
            logParser = new Dictionary<LogType, System.Action<string, string>> {
                { LogType.Log, (c, s) => {
                        log.Add("<color=silver>" + Cut(c) + "</color>");
                    } },
                { LogType.Assert, (c, s) => {
                        log.Add("<color=black>" + Cut(c) + "</color>");
                    } },
                { LogType.Warning, (c, s) => {
                        log.Add("<color=orange>" + Cut(c) + "</color>");
                    } },
                { LogType.Error, (c, s) => {
                        log.Add("<color=brown>" + Cut(c) + "</color>");
                        LogParse(s, "grey");
                    } },
                { LogType.Exception, (c, s) => {
                        log.Add("<color=brown>" + Cut(c) + "</color>");
                        LogParse(s, "grey");
                    } }
            };

            // Until Start swaps it out, this handler appends lines without trimming or scroll
            // bookkeeping.
            Application.logMessageReceivedThreaded += LogLineInit;

            scrollbarH.size = 0.1f;
            scrollbarH.onValueChanged.AddListener(value => {
                var pos = rect.anchoredPosition;
                // The scrollbar's 0 to 1 range maps to a shift of 0 to 17000 units to the left.
                pos.x = value * -17000f;
                rect.anchoredPosition = pos;
            });

            scrollbarV.size = 0f;
            scrollbarV.onValueChanged.AddListener(value => {
                int toLine = Mathf.RoundToInt(value * (lines - maxLines));
                Scroll(toLine);
            });

            btnDev.onClick.AddListener(() => {
                SwithEndpoint(State.Endpoint.dev);
            });
            btnStage.onClick.AddListener(() => {
                SwithEndpoint(State.Endpoint.stage);
            });
            btnProd.onClick.AddListener(() => {
                SwithEndpoint(State.Endpoint.prod);
            });
            // Scroll(0) runs while lines still holds the old count, and it clamps to zero in any
            // case.
            btnClean.onClick.AddListener(() => {
                Scroll(0);
                lines = 0;
                log.Clear();
                Print();
            });

            Ready(true);
            StartCoroutine(CheckTouch());
        }

        IEnumerator Start() {

            togStats.onValueChanged.AddListener(isOn => {
                stats.Enabled = isOn;
            });

            if (disable) {
                yield break;
            }

            yield return null;
            // The extents are near unbounded, so the measured height is that of one unwrapped
            // line.
            textSettings = txtLog.GetGenerationSettings(new Vector2(1e7f, 1e7f));
            textGenerator = txtLog.cachedTextGenerator;
            lineHeight = textGenerator.GetPreferredHeight("W", textSettings);

            // For a 1920-pixel screen, an offset of 200 and a scale of 1.5, the area is 1620; at a
            // line height of 30 that gives 54 lines.
            areaHeight = Screen.height - offsetAreaHeight * canvas.scaleFactor;
            maxLines = Mathf.FloorToInt(areaHeight / lineHeight);

            container.SetActive(false);
            Object.Destroy(container.GetComponent<CanvasGroup>());

            // From here on, new messages take the trimming, auto-scrolling path.
            Application.logMessageReceivedThreaded -= LogLineInit;
            Application.logMessageReceivedThreaded += LogLine;
        }

        IEnumerator CheckTouch() {
            while (true) {
                yield return null;
                // Exactly five touches must still be down after one second; the inner loop then
                // waits for a release, so one hold toggles only once.
                if (Input.touchCount == 5) {
                    yield return new WaitForSeconds(1f);
                    if (Input.touchCount == 5) {
                        VisibleToggle();
                        Print();
                        while (Input.touchCount == 5) {
                            yield return null;
                        }
                    }
                }
            }
        }

        void SwithEndpoint(State.Endpoint endpoint) {
            STATE.storage.sessionID.val = string.Empty;
            STATE.backend.endpoint.val = endpoint;
            STATE.backend.disconnect.Trigger();
            VisibleToggle();
        }

        public void VisibleToggle() {
            // Taken from the container's actual state, so active always matches what is shown.
            active = !container.activeSelf;
            container.SetActive(active);
            if (active) {
                var selected = STATE.backend.endpoint.val;

                // The button for the current endpoint is disabled, and the other two stay
                // clickable.
                btnDev.interactable = !(selected == State.Endpoint.dev);
                btnStage.interactable = !(selected == State.Endpoint.stage);
                btnProd.interactable = !(selected == State.Endpoint.prod);
            }
        }

        void Update() {
            // Replays the queued lines in arrival order; each one re-enters its handler on the
            // main thread.
            lock (offThread) {
                while (offThread.Count > 0)
                    offThread.Dequeue()();
            }
        }

        // The list and the texts are touched on the main thread only.
        private bool Queued(System.Action line) {
            // On the main thread the caller goes on; from other threads the closure is stored and
            // later calls the same handler from Update, where this returns false.
            if (System.Threading.Thread.CurrentThread == mainThread)
                return false;
            lock (offThread)
                offThread.Enqueue(line);
            return true;
        }

        private void LogLineInit(string condition, string stack, LogType type) {
            if (Queued(() => LogLineInit(condition, stack, type)))
                return;
            logParser[type](condition, stack);
            lines = log.Count;
            txtLines.text = lines.ToString();
            Print();
        }

        private string Cut(string msg) {
            // Long messages keep their first 1000 characters, followed by "....".
            return msg.Length > 1000
                ? msg.Substring(0, 1000) + "...."
                : msg;
        }

        private void LogLine(string condition, string stack, LogType type) {
            if (Queued(() => LogLine(condition, stack, type)))
                return;
            // Only the first line of a multi-line message is kept here.
            int index = condition.IndexOf('\n');
            if (index != -1) {
                condition = condition.Substring(0, index) + "....";
            }

            // Records whether the view was pinned to the bottom before this entry, so it can keep
            // following new lines.
            var wasLastLine = (scroll == lines - maxLines);

            logParser[type](condition, stack);

            // Past 1100 entries the oldest 100 are dropped, and scroll is shifted so the same
            // lines stay in view, or the top when they were dropped.
            if (log.Count > 1100) {
                log.RemoveRange(0, 100);
                scroll = Mathf.Max(scroll - 100, 0);
                lines = log.Count;
                Print();
            }

            lines = log.Count;

            txtLines.text = lines.ToString();
            scrollbarV.size =
                Mathf.Clamp((float)maxLines / lines, 0.05f, 1f);

            if (wasLastLine)
                Scroll(int.MaxValue);

            if (scroll < lines)
                Print();
        }

        private void Scroll(int toLine) {
            // When all lines fit there is nothing to scroll, so the range collapses to zero.
            int maxScroll = lines <= maxLines ? 0 : lines - maxLines;
            scroll = Mathf.Clamp(toLine, 0, maxScroll);

            Print();

            // Guards against division by zero when nothing can scroll.
            float value = maxScroll == 0 ? 0f : (float)scroll / maxScroll;

            scrollbarV.value = value;
        }

        private void Print() {
            if (!active)
                return;
            sb.Length = 0;

            int scrollTo = scroll + maxLines;

            // The window ends at the last entry when fewer than a full page remain.
            scrollTo = scrollTo > lines ? lines : scrollTo;

            for (int i = scroll; i < scrollTo; i++) {
                sb.AppendLine(log[i]);
            }

            txtLog.text = sb.ToString();

            SetScrollGui();
        }

        private void SetScrollGui() {
            // With scroll 60, 40 visible and 200 lines, this shows 50%.
            int to = scroll + maxLines;
            if (lines < maxLines)
                txtScroll.text = "100%";
            else
                txtScroll.text =
                    Mathf.RoundToInt((float)to / lines * 100) + "%";
        }

        private void LogParse(string text, string color) {
            // Splits on CR and LF separately; dropping empty entries keeps CRLF pairs from
            // producing blank lines.
            string[] array = text.Split("\r\n".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < array.Length; i++) {
                log.Add("<color=" + color + ">" + array[i] + "</color>");
            }
        }
    }
}
