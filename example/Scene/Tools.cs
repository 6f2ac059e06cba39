using System;
using System.Linq;
using UnityEngine;

namespace Example
{
    public partial class TapHeroStart
    {
        // TAPHERO_BALANCESIM=1 opens the balance simulation (ProgressToolController and its GraphPanel) with the models
        // running without their views, as the tool's scene has them; otherwise the tool stays closed in the game.
        private const string BALANCE_SIM_SETTING = "TAPHERO_BALANCESIM";
        private const int SIMULATION_BUTTONS = 3;
        private const int ACTIVE_SKILLS = 6;

        private static readonly string[] s_graphs =
        {
            "EnemyHPGraph", "GoldGraph", "LevelsGraph", "DMGPlayerGraph", "StageGraph", "AlliesLevelsGraph", "DPSAlliesGraph",
            "EventsGraph", "DiamondsGraph", "FragmentsGraph",
        };

        private static readonly string[] s_modelOnlyModels = { "StageModel", "SkillModel", "AchievementsModel" };

        private void WireTools()
        {
            // The info panel's labels and their strings.
            Component info = SceneObject("InfoPanel");
            foreach (string[] label in new[] { new[] { "DPSLabel", "DPS" }, new[] { "DPSAlliesLabel", "DPS_ALLIES" }, new[] { "DamageLabel", "DAMAGE" } })
                Set(Child(info, label[0], "MeshText").GetComponent(GameType("MeshText")), "Localization", label[1]);

            // The debug panel's stat row: its name text, and its value text as the first child.
            GameObject stat = Prefab(SceneObject("DebugPanel"), "StatInstance", "Text", "DebugStatItem");
            ChildOf(stat, "Value", "Text");

            // The FPS counter QualitySystem instantiates.
            Type quality = m_game.GetType("Telvano.TelvanoCore.Quality.QualitySystem");
            GameObject fps = Prefab(null, "FPSCounter", "Text", "ShowFPS");
            Set(quality.GetProperty("Instance").GetValue(null), "fpsPrefab", fps);

            WireBalanceSimulation();
        }

        private void WireBalanceSimulation()
        {
            Component graphs = SceneObject("GraphPanel");
            foreach (string graph in s_graphs)
                Child((Component)Child(graphs, graph, "LineRenderer", "GraphRenderer").GetComponent(GameType("GraphRenderer")), "toggle", "Toggle");
            foreach (string point in new[] { "EventLineTextPrefab", "YellowPointTextPrefab", "RedPointTextPrefab" })
                ChildOf(Prefab(graphs, point), "Text", "TextMesh");

            Component tool = SceneObject("ProgressToolController");
            Set(tool, "AlliesLevels", Texts(tool, "AlliesLevel", Enum.GetValues(m_game.GetType("Telvano.TapHero.HeroID")).Length));
            Set(tool, "ActiveSkillsLevels", Texts(tool, "ActiveSkillLevel", ACTIVE_SKILLS));
            Set(tool, "PassiveBonus", Texts(tool, "PassiveBonus", ((Array)GetField(tool, "PassiveBonuses")).Length));
            Set(tool, "SimulationButtons", Enumerable.Range(0, SIMULATION_BUTTONS).Select(i => ChildOf(tool.gameObject, "SimulationButton" + i, "Button")).ToArray());

            if (Environment.GetEnvironmentVariable(BALANCE_SIM_SETTING) == "1")
            {
                foreach (string model in s_modelOnlyModels)
                    Set(SceneObject(model), "USE_ONLY_MODEL", true);
                // The stage's view has no part in the simulation: its boss timer would fail every boss and stop the climb.
                ((Behaviour)SceneObject("StageController")).enabled = false;
            }
            else
            {
                tool.gameObject.SetActive(false);
                graphs.gameObject.SetActive(false);
            }
        }

        private Array Texts(Component owner, string name, int count)
        {
            Type text = GameType("TextMeshProUGUI");
            Array texts = Array.CreateInstance(text, count);
            for (int i = 0; i < count; i++)
                texts.SetValue(ChildOf(owner.gameObject, name + i, "TextMeshProUGUI").GetComponent(text), i);
            return texts;
        }
    }
}
