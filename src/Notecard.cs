using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace AssetList
{
    /// <summary>
    /// A note drawn and typed over a chapter: its strokes and text boxes in screen points, kept in
    /// its own file. Opening it opens the chapter and shows the note in notes mode.
    /// </summary>
    public class Notecard : AssetListObjectLoadable
    {
        /// <summary>
        /// The name the user gave.
        /// </summary>
        public string baseName;
        public Chapter chapter;
        public List<Vector3[]> lines = new List<Vector3[]>();
        public List<KeyValuePair<Vector2, string>> texts = new List<KeyValuePair<Vector2, string>>();

        private readonly string file;

        public Notecard(string file, string baseName, Chapter chapter)
        {
            this.file = file;
            this.baseName = name = baseName;
            this.chapter = chapter;
            thumbnail = chapter.thumbnail;
        }

        public override int contentIconID { get { return -1; } }

        public override string animTarget { get { return chapter.animTarget; } }

        public override IEnumerator Execute(Action onComplete)
        {
            yield return chapter.Execute(null);
            MonoBehaviourSingleton<NotecardManager>.instance.ShowNote(this);

            if (onComplete != null)
            {
                onComplete();
            }
        }

        public override void BackButtonFunctionality()
        {
            MonoBehaviourSingleton<NotecardManager>.instance.Deactivate(true);
            chapter.BackButtonFunctionality();
        }

        /// <summary>
        /// Writes the notecard under its current name.
        /// </summary>
        public void Save()
        {
            name = baseName;
            new XElement("notecard", new XAttribute("name", baseName), new XAttribute("chapter", chapter.id),
                lines.Select(l => new XElement("line", string.Join(" ", l.Select(p => Number(p.x) + "," + Number(p.y))))),
                texts.Select(t => new XElement("text", new XAttribute("x", Number(t.Key.x)), new XAttribute("y", Number(t.Key.y)), t.Value))).Save(file);
        }

        public void Delete()
        {
            File.Delete(file);
            Singleton<FavoritesManager>.instance.favorites.Remove(this);
        }

        /// <summary>
        /// The notecard saved in the file, or null when its chapter is no longer in the course.
        /// </summary>
        public static Notecard Read(string file)
        {
            XElement root = XElement.Load(file);
            Chapter chapter = Singleton<FavoritesManager>.instance.GetChapter((string)root.Attribute("chapter"));
            if (chapter == null)
            {
                return null;
            }
            Notecard notecard = new Notecard(file, (string)root.Attribute("name"), chapter);
            notecard.lines = root.Elements("line").Select(l => l.Value.Split(' ').Select(p => (Vector3)Point(p.Split(','))).ToArray()).ToList();
            notecard.texts = root.Elements("text").Select(t => new KeyValuePair<Vector2, string>(Point(new[] { (string)t.Attribute("x"), (string)t.Attribute("y") }), t.Value)).ToList();
            return notecard;
        }

        private static string Number(float value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        private static Vector2 Point(string[] xy)
        {
            return new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
        }
    }
}
