/*
 * Runs a balance-simulation graph panel whose GraphRenderers are picked by toggles into a visible
 * list, with one flagged as the main graph that takes range, max-point and scaling settings.
 * DrawGraphs draws the main graph first, then the other visible ones, then any loaded "_OLD"
 * copies. SaveData writes each graph's points to a CSV file named after its GameObject. LoadData
 * clones each visible graph and fills the clone from that file for side-by-side comparison. Awake
 * must call SetMainGraph before ChangeScaleToPoints, which reads m_MainGraph.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
    public class GraphPanel : Singleton<GraphPanel>
    {
        public GameObject EventLineTextPrefab;
        public GameObject YellowPointTextPrefab;
        public GameObject RedPointTextPrefab;
        
        /// <summary>
        /// Target of range, max-point and scale settings; set only through SetMainGraph.
        /// </summary>
        private GraphRenderer m_MainGraph;
        public GraphRenderer EnemyHPGraph;
        public GraphRenderer GoldGraph;
        public GraphRenderer LevelsGraph;
        public GraphRenderer DMGPlayerGraph;
        public GraphRenderer StageGraph;
        public GraphRenderer AlliesLevelsGraph;
        public GraphRenderer DPSAlliesGraph;
        public GraphRenderer EventsGraph;
        public GraphRenderer DiamondsGraph;
        
        public GraphRenderer FragmentsGraph;
        
        /// <summary>
        /// Every graph, used by SaveData regardless of visibility.
        /// </summary>
        private List<GraphRenderer> m_AllGraphs;
        /// <summary>
        /// Graphs whose toggle is on, in the order they were first added.
        /// </summary>
        private List<GraphRenderer> m_Graphs;
        /// <summary>
        /// Clones filled from CSV files by LoadData, drawn after the live graphs.
        /// </summary>
        private List<GraphRenderer> m_OldGraphs;

        public Toggle ShowLoadedGraph;

        public Toggle CustomRange;

        public TMP_InputField RangeFrom;
        public TMP_InputField RangeTo;
        public TMP_InputField StepsPerIteration;
        public Toggle ScaleToPointsToggle;
        
        private void Awake()
        {
            GoldGraph.MainGraph = true;

            m_AllGraphs = new List<GraphRenderer>();
            InitAllGraphsList();
            m_Graphs = new List<GraphRenderer>();
            m_OldGraphs = new List<GraphRenderer>();

            // m_Graphs is still empty here, so this only stores and flags GoldGraph and draws
            // nothing.
            SetMainGraph(GoldGraph);
            ChangeScaleToPoints();
        }

        private void InitAllGraphsList()
        {
            m_AllGraphs.Add(EnemyHPGraph);
            m_AllGraphs.Add(GoldGraph);
            m_AllGraphs.Add(LevelsGraph);
            m_AllGraphs.Add(DMGPlayerGraph);
            m_AllGraphs.Add(StageGraph);
            m_AllGraphs.Add(AlliesLevelsGraph);
            m_AllGraphs.Add(DPSAlliesGraph);
            m_AllGraphs.Add(EventsGraph);
            m_AllGraphs.Add(DiamondsGraph);
            
            m_AllGraphs.Add(FragmentsGraph);
        }
        
        public void SetMainGraph(GraphRenderer mainGraph)
        {
            m_MainGraph = mainGraph;
            // Only visible graphs have the flag cleared before the new main graph is flagged.
            foreach (var graph in m_Graphs)
            {
                graph.MainGraph = false;
            }
            m_MainGraph.MainGraph = true;
            DrawGraphs();
        }

        public void ApplyRangePressed()
        {
            // float.Parse throws on empty or non-numeric text and follows the current culture's
            // decimal separator.
            if(CustomRange.isOn)
                m_MainGraph.SetForcedRanges(float.Parse(RangeFrom.text), float.Parse(RangeTo.text));
            else
                m_MainGraph.DisableForcedRanges();

            DrawGraphs();
        }

        public void CustomRangePressed()
        {
            RangeFrom.interactable = CustomRange.isOn;
            RangeTo.interactable = CustomRange.isOn;

            // Applying right away means switching the toggle off removes any forced range at once.
            ApplyRangePressed();
        }

        public void SetMaxPoints(string value)
        {
            // A non-numeric value throws before MaxPoints changes, so no redraw happens.
            m_MainGraph.MaxPoints = int.Parse(value);
            DrawGraphs();
        }

        public void ChangeVisibleGraphics()
        {
            Clear();
            
            // Graphs already shown keep their list position, and newly shown ones are appended in
            // this order.
            AddOrRemoveGraph(GoldGraph);
            AddOrRemoveGraph(EnemyHPGraph);
            AddOrRemoveGraph(LevelsGraph);
            AddOrRemoveGraph(StageGraph);
            AddOrRemoveGraph(DiamondsGraph);
            
            AddOrRemoveGraph(FragmentsGraph);
            AddOrRemoveGraph(AlliesLevelsGraph);
            AddOrRemoveGraph(EventsGraph);
            AddOrRemoveGraph(DPSAlliesGraph);
            AddOrRemoveGraph(DMGPlayerGraph);
            
            DrawGraphs();
        }

        public void ChangeStepsPerIteration()
        {
            Singleton<ProgressToolController>.Instance.StepsPerIteration = Int32.Parse(StepsPerIteration.text);
        }

        public void ChangeScaleToPoints()
        {
            m_MainGraph.ScaleToPoints = ScaleToPointsToggle.isOn;
            DrawGraphs();
        }

        private void AddOrRemoveGraph(GraphRenderer graph)
        {
            // The Contains checks keep each graph in the list at most once.
            if (graph.toggle.isOn)
            {
                if (!m_Graphs.Contains(graph))
                {
                    m_Graphs.Add(graph);
                }
            }
            else
            {
                if (m_Graphs.Contains(graph))
                {            
                    // Emptying the LineRenderer stops a hidden graph from leaving its last line on
                    // screen.
                    graph.GetComponent<LineRenderer>().positionCount = 0;
                    m_Graphs.Remove(graph);
                }
            }
        }

        public void DrawGraphs()
        {
            // Two passes draw the main graph before the others, wherever it sits in the list.
            foreach (var graph in m_Graphs)
            {
                if(graph.MainGraph)
                    graph.Draw();
            }
            foreach (var graph in m_Graphs)
            {
                if(!graph.MainGraph)
                    graph.Draw();
            }
            
            Debug.Log("OLDGRAPHS HAY: " + m_OldGraphs.Count + "________________");
            // Loaded copies are drawn last, and they are flagged non-main when created.
            foreach (var graph in m_OldGraphs)
            {
                Debug.Log("OLDGRAPH ES MAIN?:" + graph.MainGraph);
                graph.Draw();
            }
        }

        public void Clear()
        {
            foreach (var graph in m_Graphs)
            {
                graph.Clear();
            }
            foreach (var graph in m_OldGraphs)
            {
                graph.Clear();
            }
        }
        
        public void SaveData()
        {
            String data = String.Empty;
            foreach (var graph in m_AllGraphs)
            {
                // Each graph gets its own file, overwritten on every save, and the path is
                // relative to the process working directory.
                data = graph.GetCSVPoints();
                SaveString(graph.gameObject.name + ".csv",data);
            }
        }

        public void LoadData()
        {
            // Iterating over a copy allows removal from m_OldGraphs inside the loop. Destroying
            // old clones keeps repeated loads from stacking.
            foreach (var graph in m_OldGraphs.ToArray())
            {
                graph.Clear();
                m_OldGraphs.Remove(graph);
                Destroy(graph.gameObject);
            }
            foreach (var graph in m_Graphs)
            {
                // Only visible graphs get a clone, parented beside the source. If the CSV file is
                // missing, SetCSVPoints receives an empty string.
                var graphOld = Instantiate(graph, graph.transform.parent);
                graphOld.gameObject.name = graph.gameObject.name + "_OLD";
                graphOld.SetCSVPoints( LoadString(graph.gameObject.name + ".csv"));
                graphOld.MainGraph = false;
                m_OldGraphs.Add(graphOld);                
            }
        }
        
        private void SaveString(string filename, string data)
        {
            // FileMode.Create truncates an existing file. The using block disposes the writer
            // together with its stream.
            var writer = new StreamWriter( File.Open(filename, FileMode.Create, FileAccess.Write) );
            using (writer)
            {
                writer.Write(data);
                writer.Flush();
            }
        }

        private string LoadString(string filename)
        {
            string data = String.Empty;
            // A missing file yields an empty string instead of an exception.
            if (!File.Exists(filename))
                return data;
            var reader = new StreamReader( File.Open(filename, FileMode.Open, FileAccess.Read) );
            using (reader)
            {
                data = reader.ReadToEnd();
            }

            return data;
        }
    }
}
