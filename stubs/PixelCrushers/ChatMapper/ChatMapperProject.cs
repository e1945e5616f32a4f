// Stand-in for the Dialogue System asset's Chat Mapper project: the XML root with its title and actors.
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PixelCrushers.DialogueSystem.ChatMapper
{
    /// <summary>A Chat Mapper project as stored in XML.</summary>
    [XmlRoot("ChatMapperProject")]
    public class ChatMapperProject
    {
        [XmlAttribute("Title")]
        public string Title;

        [XmlArray("Actors"), XmlArrayItem("Actor")]
        public List<Actor> Actors = new List<Actor>();

        /// <summary>The title and the actors, e.g. "Talk: 1 Guard, 2 Captain".</summary>
        public override string ToString()
        {
            return Title + ": " + string.Join(", ", Actors.ConvertAll(a => a.ID + " " + a.Name));
        }
    }

    /// <summary>A project actor.</summary>
    public class Actor
    {
        [XmlAttribute("ID")]
        public int ID;

        [XmlAttribute("Name")]
        public string Name;
    }
}
