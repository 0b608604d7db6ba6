// Stands in for the SimpleJSON library: the scripts only name its namespace, nothing in it is called.
namespace SimpleJSON { }
