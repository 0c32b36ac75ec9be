/*
 * Loads twelve checklists from XML text resources, turns each into sections of bullets of phrases,
 * logs a formatted summary and stores the section list in a hashtable keyed by system name.
 * Phrase, Bullet and Section are plain holders that readChecklist fills through nested subtree
 * readers. Start then rewrites the button tags of twelve more resources and writes each result to
 * disk. The two passes share no state, and only readChecklist touches checklistHash.
 */
using UnityEngine;
using System.Collections;
using LegacySystem.IO;
using System.Xml;
using System.Collections.Generic;
using System;

/// <summary>
/// Holds one phrase's bold, text and target attributes; each is null when its attribute is absent.
/// </summary>
class Phrase {
	public string boldText;
	public string otherText;
	public string target;
	public Phrase(string bold, string text, string target) { boldText=bold; otherText=text; this.target=target; }
}
class Bullet {
	public bool continuous;
	public List<Phrase> phrases;
	public Bullet(bool continuous) { this.continuous=continuous; phrases=null; }
}
class Section {
	public string name;
	public List<Bullet> bullets;
	public Section(string name) { this.name=name; bullets=null; }
}

public class ConvertChecklist : MonoBehaviour {
	//Start loading
	public Hashtable checklistHash;

	void Start() {
		readChecklist("check_circulatory","Circulatory");
		readChecklist("check_digestive","Digestive");
		readChecklist("check_respiratory","Respiratory");
		readChecklist("check_muscular","Muscular");
		readChecklist("check_skeletal","Skeletal");
		readChecklist("check_urinary","Urinary");
		readChecklist("check_reproductive","Reproductive");
		readChecklist("check_nervous","Nervous");
		readChecklist("check_cells","Cells");
		readChecklist("check_integumentary","Integumentary");
		readChecklist("check_endocrine","Endocrine");
		readChecklist("check_lymphatic","Lymphatic");

		readAndFixText("rv_circulatory");
		readAndFixText("rv_digestive");
		readAndFixText("rv_respiratory");
		readAndFixText("rv_muscular");
		readAndFixText("rv_skeletal");
		readAndFixText("rv_urinary");
		readAndFixText("rv_reproductive");
		readAndFixText("rv_nervous");
		readAndFixText("rv_cells");
		readAndFixText("rv_integumentary");
		readAndFixText("rv_endocrine");
		readAndFixText("rv_lymphatic");
	}

	public void readAndFixText(string fileName) {
		TextAsset textAsset = (TextAsset) Resources.Load("data/"+fileName);

		string[] sep = new string[] { "<button " };
		string[] arr = textAsset.text.Split(sep,StringSplitOptions.None);
		string output = string.Empty;
		// Rebuilds the text piece by piece. After every piece but the last, it opens a new button
		// tag whose name attribute holds the next piece's text from its ninth character up to the
		// first double quote after that. The next piece is then appended whole, so its original
		// attributes follow the name.
		for(int i=0;i<arr.Length;i++) {
			output+=arr[i];
			if(i<arr.Length-1) {
				output+="<button name=\"";
				string nextString = arr[i+1];
				string rectInfoString = nextString.Substring(8);
				string result = rectInfoString.Substring(0,rectInfoString.IndexOf("\""));
				output+=result+"\" ";
			}
		}
		// Writes the result under a fixed folder with an .xml extension, replacing any existing
		// file of that name.
		System.IO.File.WriteAllText("/Users/exampleuser/Desktop/"+fileName+".xml",output);
	}

	public void readChecklist(string fileName, string systemName) {
		//Start ~ create a var for the text of the checklist
		List<Section> sections = new List<Section>();
		TextAsset textAsset = (TextAsset) Resources.Load("data/"+fileName);
		if(textAsset!=null) {
			XmlTextReader textReader = new XmlTextReader(new System.IO.StringReader(textAsset.text));
			textReader.XmlResolver = null;
			while(textReader.Read()) {
				if(textReader.NodeType == XmlNodeType.Element) {
					// Any element carrying a name attribute is taken as a section, whatever its
					// tag.
					string secName = textReader.GetAttribute("name");
					if(secName!=null) {
						XmlReader sectionReader = textReader.ReadSubtree();
						List<Bullet> bullets = new List<Bullet>();
						bool first = true;
						// The first pass jumps to the first bullet descendant, and later passes
						// read node by node, with each element node reached counted as a bullet. A
						// section with no bullet descendant keeps an empty bullet list.
						while( first?sectionReader.ReadToDescendant("bullet"): sectionReader.Read() ) {
							first=false;
							//Bullet STARTS
							if(sectionReader.NodeType == XmlNodeType.Element) {
								Bullet bullet = new Bullet(sectionReader.GetAttribute("continuous")=="true");
								// Stays null when a bullet has no phrase; the bullet then gets an empty list.
								List<Phrase> words = null;
								XmlReader bulletReader = sectionReader.ReadSubtree();
								bool gotOne = true;
								// Uses the same pattern: it jumps to the first phrase descendant,
								// then every element node read becomes a phrase.
								while( gotOne?bulletReader.ReadToDescendant("phrase"): bulletReader.Read() ) {
									gotOne=false;
									if(bulletReader.NodeType == XmlNodeType.Element) {
										Phrase phrase = new Phrase(bulletReader.GetAttribute("bold"),
											bulletReader.GetAttribute("text"),
											bulletReader.GetAttribute("target"));
										if(words==null) words = new List<Phrase>();
										words.Add(phrase);
									}
								}
								bullet.phrases = words ?? new List<Phrase>();
								bullets.Add(bullet);
							}
							//Bullet ENDS
						}
						Section section = new Section(secName);
						section.bullets = bullets;
						// The outer reader is left on the section's end, so its next Read reaches
						// whatever follows, even another section straight after.
						sections.Add(section);
					}
				}
			}
		}
		// Builds a readable summary only for the log; the sections, not this string, are what gets
		// stored.
		string str = systemName+" Checklist\n";
		foreach(Section section in sections) {
			foreach(Bullet bullet in section.bullets) {
				for(int i=0;i<bullet.phrases.Count;i++) {
					Phrase phrase = bullet.phrases[i];
					// Phrases whose bold text is "1" are left out of the summary and only set the
					// joiner after the previous phrase.
					if(phrase.boldText=="1") continue;
					// Empty bold text gives a line of plain text. A missing bold attribute is
					// null, so it falls to the else branch and prints empty bold tags.
					if(phrase.boldText==string.Empty) {
						str+=phrase.otherText+"\n";
					} else {
						str+="[b]"+phrase.boldText+"[/b] "+phrase.otherText;
						// The next phrase picks the joiner: empty or missing bold text gives a new line,
						// "1" or any uppercase letter gives ".", and all-lowercase gives " and ".
						// Example: ("heart","pumps") then ("valves","close") gives "[b]heart[/b]
						// pumps and [b]valves[/b] close".
						if(i<bullet.phrases.Count-1) {
							Phrase nextPhrase = bullet.phrases[i+1];
							if(string.IsNullOrEmpty(nextPhrase.boldText)) {
								str+="\n";
							} else if(nextPhrase.boldText=="1") {//NOT
								str+=".";
							} else if(nextPhrase.boldText.ToLower()!=nextPhrase.boldText) {
								str+=".";
							} else {
								str+=" and ";
							}
						}
					}
				}
				// Each bullet ends with a new line, so a bullet without phrases still adds a blank
				// line.
				str+="\n";
			}
		}
		Debug.Log(str);
		// The hashtable is created on the first call, so readChecklist also works if called before
		// Start.
		if(checklistHash==null) {
			checklistHash = new Hashtable();
		}
		// Hashtable.Add throws on a repeated system name, so reading the same system twice fails
		// at this step.
		checklistHash.Add(systemName,sections);
	}
}
