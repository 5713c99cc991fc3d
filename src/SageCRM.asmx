<%@ WebService Language="C#" Class="SageCRM" %>
