/*
 * Declares Post and Get calls that return a class type T for a url and a method.
 */
using System;
using System.Net.Http;

namespace PortalProject.Appli.Service
{
    public interface IServiceRequest<T> where T : class
    {
        T Post(String url, String method, Object parameter);

        T Get(String url, String method);
    }
}
