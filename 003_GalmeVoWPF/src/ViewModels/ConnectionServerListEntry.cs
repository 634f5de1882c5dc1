/*
 * Wraps a UriBuilder so a server endpoint can be edited as separate protocol, host, port and path
 * values or as one URI string; every property reads and writes that same builder.
 */
using System;

namespace GalmeVo.WPF.ViewModels
{
  public class ConnectionServerListEntry
  {
    private UriBuilder _uriBuilder;

    public string Protocol
    {
      // Only the read is upper-cased: a scheme of "http" reads back as "HTTP", while Uri still
      // shows the builder's own scheme.
      get => _uriBuilder.Scheme.ToUpper();
      set => _uriBuilder.Scheme = value;
    }

    public string Server
    {
      get => _uriBuilder.Host;
      set => _uriBuilder.Host = value;
    }

    public int Port
    {
      get => _uriBuilder.Port;
      set => _uriBuilder.Port = value;
    }

    public string ServicePostfix
    {
      get => _uriBuilder.Path;
      set => _uriBuilder.Path = value;
    }

    public string Uri
    {
      get => _uriBuilder.Uri.ToString();
      // Replacing the builder means the other four properties then reflect the parsed string.
      set => _uriBuilder = new UriBuilder(value);
    }

    public ConnectionServerListEntry(string protocolIn, string serverIn, int portIn, string servicePostfixIn)
    {
      _uriBuilder = new UriBuilder(protocolIn, serverIn, portIn, servicePostfixIn);
    }
  }
}
