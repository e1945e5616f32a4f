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
