using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
